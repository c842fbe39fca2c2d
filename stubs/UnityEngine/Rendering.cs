// Stand-in for the Unity engine's rendering parts: renderers, materials, textures, meshes, lights, cameras,
// the screen and quality settings. They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen;
		public static bool showCursor = true;

		/// <summary>The sizes that the stand-in's display offers.</summary>
		public static Resolution[] resolutions
		{
			get {
				// In this stub the list is fixed, the same six sizes at 60 Hz on every run, where
				// Unity lists the modes that the display supports.
				return new[] { new Resolution { width = 640, height = 480, refreshRate = 60 }, new Resolution { width = 800, height = 600, refreshRate = 60 },
					new Resolution { width = 1024, height = 768, refreshRate = 60 }, new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1280, height = 1024, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
			Debug.Log("Screen set to " + width + "x" + height + (fullscreen ? " fullscreen" : " windowed"));
		}
	}

	public static class QualitySettings
	{
		static QualityLevel _level = QualityLevel.Good;

		public static QualityLevel currentLevel
		{
			get { return _level; }
			set {
				_level = value;
				// The setter logs every change, as SetResolution does, which Unity does not do.
				Debug.Log("Quality set to " + value);
			}
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public static bool fog;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Shader : Object {}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
		public Shader shader;

		public Material() {}
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (var p in source._properties) _properties[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string name, T otherwise) { return _properties.TryGetValue(name, out object v) && v is T t ? t : otherwise; }
		/// <summary>
		/// True for _Color and _MainTex whatever the shader, and for any name already set. In Unity
		/// the answer depends on the material's shader.
		/// </summary>
		public bool HasProperty(string name) { return _properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(string name, Color color) { _properties[name] = color; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 offset) { _properties[name + "_Offset"] = offset; }
		public void SetTexture(string name, Texture texture) { _properties[name] = texture; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[NoCopy] Material[] _own;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; _own = null; }
		}

		/// <summary>The renderer's own copies of its materials, made when first asked for.</summary>
		public Material[] materials
		{
			get {
				if (_own == null) _own = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
				return _own;
			}
			set { _own = value; sharedMaterials = value; }
		}

		public Material material
		{
			get {
				if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() };
				return materials.Length > 0 ? materials[0] : null;
			}
			set { materials = new[] { value }; }
		}

		/// <summary>
		/// Centred on the position, with the lossy scale as its size, rather than the mesh's extent
		/// as in Unity.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer {}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv1 = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		readonly List<int[]> _subMeshes = new List<int[]>();

		public int vertexCount { get { return vertices.Length; } }

		public int subMeshCount
		{
			get { return Math.Max(1, _subMeshes.Count); }
			set { while (_subMeshes.Count < value) _subMeshes.Add(new int[0]); }
		}

		public int[] GetTriangles(int submesh) { return _subMeshes.Count == 0 && submesh == 0 ? triangles : _subMeshes[submesh]; }
		public int[] GetTriangleStrip(int submesh) { return GetTriangles(submesh); }

		public void SetTriangles(int[] triangles, int submesh)
		{
			subMeshCount = submesh + 1;
			_subMeshes[submesh] = triangles;
			this.triangles = _subMeshes.SelectMany(t => t).ToArray();
		}

		public void SetTriangleStrip(int[] triangles, int submesh) { SetTriangles(triangles, submesh); }
		public void Clear() { vertices = normals = new Vector3[0]; tangents = new Vector4[0]; uv = uv1 = uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; _subMeshes.Clear(); }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1, range = 10;
		public Color color = Color.white;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor = Color.black;
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public int cullingMask = -1;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

		public static Camera[] allCameras { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float scale = 1 / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			if (local.z == 0) return new Vector3(0.5f, 0.5f, 0);
			return new Vector3(0.5f + local.x * scale / aspect / local.z * 0.5f, 0.5f + local.y * scale / local.z * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>Where an object shows on the screen: its GUI place, else its place through the main camera.</summary>
		internal static Vector3 ScreenPositionOf(GameObject target)
		{
			if (target.GetComponent<GUIElement>() != null) return new Vector3(target.transform.position.x * Screen.width, target.transform.position.y * Screen.height, 0);
			Camera camera = main;
			return camera != null ? camera.WorldToScreenPoint(target.transform.position) : new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}
	}

	public class GUIElement : Behaviour
	{
		public Rect GetScreenRect() { return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0); }
	}

	/// <summary>The camera's layer of GUI elements: finds the element that a screen point falls on.</summary>
	public class GUILayer : Behaviour
	{
		/// <summary>
		/// The screen position is ignored and the hit comes from Input.hovered, while Unity tests
		/// the point against the elements' rectangles.
		/// </summary>
		public GUIElement HitTest(Vector3 screenPosition) { return Input.hovered != null ? Input.hovered.GetComponent<GUIElement>() : null; }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Material material = new Material();
		public Vector2 pixelOffset;
		public float lineSpacing = 1;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public float lineSpacing = 1;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minEmission, maxEmission;
		public int particleCount { get; private set; }

		public void Emit() { particleCount += (int)((minEmission + maxEmission) / 2); }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class ParticleRenderer : Renderer {}
}
