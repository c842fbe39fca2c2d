/*
 * Builds a test grid of blocks from two simplex noise fields, once after Awake and again whenever
 * rebuild is set, for example from the inspector. Each rebuild clears buildTarget's children,
 * copies the seed, scale and threshold settings into both generators, and places a block on every
 * cell of the width by height grid whose noise result differs from inverted.
 */
using UnityEngine;

public class TestBlockCreation : MonoBehaviour {
	public int seed = 0;
	public Transform buildTarget;
	public GameObject block;
	public bool inverted;
	public bool rebuild;
	public readonly SimplexNoiseGenerator noiseRoom = new SimplexNoiseGenerator();
	public readonly SimplexNoiseGenerator noisePath = new SimplexNoiseGenerator();
	public int height = 100;
	public int width = 32;
	public float roomThreshold = 0.5f;
	public float roomScaleX = 1.5f;
	public float roomScaleY = 1.5f;
	public bool roomEnabled = true;
	public float pathThreshold = 0.5f;
	public float pathScaleX = 1.5f;
	public float pathScaleY = 1.5f;
	public bool pathEnabled = true;
	
	public void Awake() {
		rebuild = true;
	}
	public void Update() {
		if (!rebuild)
			return;
		rebuild = false;
		
		foreach (Transform t in buildTarget)
			Destroy(t.gameObject);

		// The offset is seed times width, so seed 3 with width 32 gives 96 for both fields.
		noiseRoom.offset = seed * width;
		noiseRoom.scaleX = roomScaleX;
		noiseRoom.scaleY = roomScaleY;
		noiseRoom.threshold = roomThreshold;
		noisePath.offset = seed * width;
		noisePath.scaleX = pathScaleX;
		noisePath.scaleY = pathScaleY;
		noisePath.threshold = pathThreshold;
		Profiler.BeginSample("simplex");
		for (int x = 0; x < width; ++x) {
			for (int y = 0; y < height; ++y) {
				bool solid = false;
				if (roomEnabled && noiseRoom.GetBool(x, y))
					solid = true;
				else if (pathEnabled && noisePath.GetBool(x, y))
					solid = true;
				if (solid ^ inverted) {
					GameObject obj = (GameObject) Instantiate(block, new Vector3(x, y), Quaternion.identity);
					obj.transform.parent = buildTarget;
				}
			}
		}
		Profiler.EndSample();
	}
}
