/*
 * Merges several meshes into one, taking one sub mesh and one transform from each. Combine first
 * sizes the output arrays. It then fills vertices, normals, tangents and both UV sets in separate
 * passes, each restarting the shared offset at zero. Finally it appends indices shifted by a
 * running vertex offset. Indices are joined as one triangle strip when strips are requested and
 * every mesh yields a non-empty strip; otherwise they form a plain triangle list. Entries with no
 * mesh are skipped in every pass.
 */
using UnityEngine;

public partial class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public static Mesh Combine (MeshInstance[] combines, bool generateStrips)
	{
		int vertexCount = 0;
		int triangleIndexCount = 0;
		int stripLength = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				// Keep track of number of vertices so far
				vertexCount += combine.mesh.vertexCount;
				
				if (generateStrips)
				{
					int[] strip = combine.mesh.GetTriangleStrip(combine.subMeshIndex);
					if (strip.Length != 0)
					{
						// If this is not the first we need sew with two degenerate triangles
						if (stripLength != 0)
						{
							// Strips are joined with degenerate triangles by repeating the last
							// old index and the first new one. An odd length so far gets one extra
							// copy so the next strip keeps its winding. For example, a strip of 5
							// followed by one of 4 gives 5 + 3 + 4 = 12.
							if ((stripLength&1) == 1) // Is odd
								stripLength += 3;
							else
								stripLength += 2;
						}
						// Previous added strip length + sewing + added strip length
						stripLength += strip.Length;
					}
					else
					{
						// One empty strip switches strips off for the whole call. The later passes
						// read this same flag and fall back to triangle lists.
						generateStrips = false;
					}
				}
			}
		}
		
		if (!generateStrips)
		{
			foreach (MeshInstance combine in combines)
			{
				if (combine.mesh)
				{
					// Only counted for triangle lists. With strips, the triangles array stays
					// empty and combinedStrip is used instead.
					triangleIndexCount += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
				}
			}
		}
		
		// Build mesh & vertex arrays
		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector4[] tangents = new Vector4[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		Vector2[] uv1 = new Vector2[vertexCount];

		int[] triangles = new int[triangleIndexCount];
		int[] combinedStrip = new int[stripLength];

		// Combine by means of merging arrays
		int offset;
		
		offset = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				Copy(combine.mesh.vertexCount, combine.mesh.vertices, vertices, ref offset, combine.transform);
			}
		}
		
		offset = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				Matrix4x4 transform = combine.transform;
				// Normals use the inverse transpose so they stay perpendicular to the surface
				// under non-uniform scale.
				transform = transform.inverse.transpose;
			
				CopyNormal(combine.mesh.vertexCount, combine.mesh.normals, normals, ref offset, transform);
			}
		}
		
		offset = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				Matrix4x4 transform = combine.transform;
				transform = transform.inverse.transpose;
			
				CopyTangents(combine.mesh.vertexCount, combine.mesh.tangents, tangents, ref offset, transform);
			}
		}
		
		offset = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				Copy(combine.mesh.vertexCount, combine.mesh.uv, uv, ref offset);
			}
		}
		
		offset = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				Copy(combine.mesh.vertexCount, combine.mesh.uv1, uv1, ref offset);
			}
		}
		
		// Fairly simple merging of triangle lists.
		int count, vertexOffset;
		count = 0;
		vertexOffset = 0;
		stripLength = 0;
		
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh)
			{
				if (generateStrips)
				{
					int[] strip = combine.mesh.GetTriangleStrip(combine.subMeshIndex);
					if (stripLength != 0)
					{
						// Add Sew
						if ((stripLength&1) == 1)
						{
							// Odd
							combinedStrip[stripLength+0] = combinedStrip[stripLength-1]; // Sew
							combinedStrip[stripLength+1] = strip[0] + vertexOffset; // Sew
							combinedStrip[stripLength+2] = strip[0] + vertexOffset;
							stripLength += 3;
						}
						else
						{
							// Even
							combinedStrip[stripLength+0] = combinedStrip[stripLength-1]; // Sew
							combinedStrip[stripLength+1] = strip[0] + vertexOffset; // Sew
							stripLength += 2;
						}
					}
					
					for (int i=0;i<strip.Length;i++)
						combinedStrip[i+stripLength] = strip[i] + vertexOffset;
					stripLength += strip.Length;
				}
				else
				{
					int[] tris = combine.mesh.GetTriangles(combine.subMeshIndex);
					for (int i=0;i<tris.Length;i++)
					{
						// Shifts indices past the vertices of earlier meshes. With a first mesh of
						// 24 vertices, index 0 of the second mesh becomes 24.
						triangles[i+count] = tris[i] + vertexOffset;
					}
					
					count += tris.Length;
				}
				
				vertexOffset += combine.mesh.vertexCount;
			}
		}		

		Mesh combinedMesh = new Mesh ();
		combinedMesh.name = "Combined Mesh";
		combinedMesh.vertices = vertices;
		combinedMesh.normals = normals;
		combinedMesh.tangents = tangents;
		combinedMesh.uv = uv;
		combinedMesh.uv1 = uv1;
		if (generateStrips)
			combinedMesh.SetTriangleStrip(combinedStrip,0);
		else
			combinedMesh.triangles = triangles;
	
		return combinedMesh;
	}

	static void Copy (int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform)
	{
		for (int i=0;i<src.Length;i++)
		{
			dst[i + offset] = transform.MultiplyPoint(src[i]);
		}
		// Advancing by vertexcount rather than src.Length keeps every channel aligned. A mesh
		// without uv1 leaves its slots at zero, and the next mesh still starts at the correct
		// vertex.
		offset += vertexcount;
	}

	static void CopyNormal (int vertexcount, Vector3[] src, Vector3[] dst, ref int offset, Matrix4x4 transform)
	{
		for (int i=0;i<src.Length;i++)
		{
			// Normalizing removes the length change that scaling introduces through the inverse
			// transpose.
			dst[i + offset] = transform.MultiplyVector(src[i]).normalized;
		}
		offset += vertexcount;	
	}

	static void CopyTangents (int vertexcount, Vector4[] src, Vector4[] dst, ref int offset, Matrix4x4 transform)
	{
		// The direction turns like a normal; w keeps the sign of the binormal.
		for (int i=0;i<src.Length;i++)
		{
			Vector3 tangent = transform.MultiplyVector(new Vector3(src[i].x, src[i].y, src[i].z)).normalized;
			dst[i + offset] = new Vector4(tangent.x, tangent.y, tangent.z, src[i].w);
		}
		offset += vertexcount;
	}

	static void Copy (int vertexcount, Vector2[] src, Vector2[] dst, ref int offset)
	{
		for (int i=0;i<src.Length;i++)
		{
			dst[i + offset] = src[i];
		}
		offset += vertexcount;
	}	
}
