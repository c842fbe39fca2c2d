using UnityEngine;

public abstract class HudTracker : MonoBehaviour
{
    public HudVars variable;

    protected bool onlyUpdateOnChange = true;

    // current value
    float _current = 0f;

    Hud _hud;
    bool _initialized = false;

	public void Start()
	{
		// set current to NaN, to make sure we are updated when the level starts
		this._current = float.NaN;
	}

    public void Update()
    {
        // Initialization waits until Hud.main exists, since its Start may run after this one.
        if (!this._initialized)
        {
            this._hud = Hud.main;
            
            if (this._hud == null)
            {
                return;
            }

            this.Initialize(_hud);
            this._initialized = true;
        }

        // Change-only trackers redraw when the value differs; others redraw every frame, which
        // smoothing needs to keep moving.
        if (this.onlyUpdateOnChange)
        {
            // fetch new value
            float newValue = this._hud.GetData(variable);

            // update if different
            if (newValue != this._current)
            {
                this._current = newValue;
                this.UpdateDisplay(this._current);
            }
        } else
        {
            this.UpdateDisplay(this._hud.GetData(variable));
        }
    }

    abstract protected void UpdateDisplay(float current);

    abstract protected void Initialize(Hud hud);
}
