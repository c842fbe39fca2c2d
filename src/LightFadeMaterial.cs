/*
 * Darkens the materials of the listed renderers toward black as the player moves farther from this
 * object. Selecting the object in the editor copies each shared material's colour into
 * originalColors. At runtime, Start caches the instance materials and Update blends from those
 * stored colours according to distance.
 */
using UnityEngine;

public class LightFadeMaterial : MonoBehaviour
{
	Transform _lightTransform;
	Transform _myTransform;
	
	public float range;
	public float scale;
	
	public Renderer[] affects = new Renderer[0];
	
	private Material[] _materials;
	public Color[] originalColors;
	private bool[] _tint;
	
	
	public void Start()
	{
		_materials = new Material[affects.Length];
		_tint = new bool[affects.Length];
		for (int index = 0; index < affects.Length; index++)
		{
			_materials[index] = affects[index].material;
			// A material without a _Color property is treated as using _TintColor instead, both
			// here and in Update.
			_tint[index] = !_materials[index].HasProperty("_Color");
		}
		_myTransform = transform;
	}
	
	public void OnDrawGizmosSelected()
	{
		_tint = new bool[affects.Length];
		originalColors = new Color[affects.Length];
		for (int index = 0; index < affects.Length; index++)
		{
			_tint[index] = !affects[index].sharedMaterial.HasProperty("_Color");
			if (_tint[index])
			{
				originalColors[index] = affects[index].sharedMaterial.GetColor("_TintColor");
			}
			else
			{
				originalColors[index] = affects[index].sharedMaterial.GetColor("_Color");
			}
		}
	}
	
	public void Update()
	{
		if (!_lightTransform)
		{
			_lightTransform = Player.main.transform;
			if (!_lightTransform)
			{
				Debug.Log("can't get Player.main.transform");
				return;
			}
		}
		
		// Example: a distance of 7 with range 5 and scale 4 gives a fade of 0.5, halfway to black.
		// Color.Lerp clamps the fade, so anything within range keeps its original colour and
		// anything past range plus scale is fully black.
		float fade = (Vector3.Distance(_myTransform.position,_lightTransform.position) - range) / scale;
		
		for (int index = 0; index < _materials.Length; index++)
		{
			var mat = _materials[index];
			var target = Color.Lerp(originalColors[index], Color.black, fade);
			if (_tint[index])
			{
				mat.SetColor("_TintColor",target);
			}
			else
			{
				mat.SetColor("_Color",target);
			}
		}
	}
}
