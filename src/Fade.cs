using UnityEngine;

public class Fade : MonoBehaviour
{
    Renderer    _renderer;
    public float        duration = 1f;
    public bool         show = true;

    // Use this for initialization
    public void Start()
    {
        _renderer = (Renderer) GetComponentInChildren(typeof(Renderer));
        _renderer.enabled = show;
    }

    // Update is called once per frame
    public void Update()
    {
        Color to = _renderer.material.color;
        if (show)
        {
            to.a = 1;
        }
        else
        {
            to.a = 0;
        }
        // This moves 4*deltaTime of the remaining gap each frame, so alpha approaches its target
        // without ever reaching it. At 60 fps that is about 6.7% per frame.
        _renderer.material.color = Color.Lerp(_renderer.material.color, to, 4f*Time.deltaTime);
        // The 0.05 cutoff lets the renderer switch off even though the lerp never hits zero exactly.
        if (_renderer.material.color.a <= 0.05)
        {
            _renderer.enabled = false;
        }
        else
        {
            _renderer.enabled = true;
        }
    }
}
