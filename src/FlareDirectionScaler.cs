/*
 * Scales this object's lens flare brightness each frame by how closely it faces the same way as
 * the main camera.
 */
using UnityEngine;

public class FlareDirectionScaler : MonoBehaviour 
{
    public float minIntensity;
    public float maxIntensity;
    public float minMatch;

    private Transform _camera;
    private LensFlare _flare;
	
	public void Start()
	{
        _camera = Camera.main.transform;
        _flare = GetComponent<LensFlare>();
	}

	public void Update()
	{
        _camera = Camera.main.transform;
        var cfw = _camera.forward;
        var mfw = transform.forward;

        var similarity = Vector3.Dot(mfw, cfw);

        // The dot product of the two unit forward vectors is mapped so that minMatch or below
        // gives minIntensity and 1 gives maxIntensity; with minMatch 0.5, a dot of 0.75 gives the
        // midpoint.
        var t = Mathf.InverseLerp(minMatch, 1, similarity);

        var intensity = Mathf.Lerp(minIntensity, maxIntensity, t);

        _flare.brightness = intensity;
	}
}
