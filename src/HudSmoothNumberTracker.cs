/*
 * Base for trackers that ease their shown number toward the HUD value: with smooth on, SmoothDamp
 * moves precise over about duration seconds, capped by maxSpeed, and Initialize makes HudTracker
 * call UpdateDisplay every frame.
 */
using UnityEngine;

abstract class HudSmoothNumberTracker : HudTracker
{
    protected float precise = 0;
    /// <summary>
    /// Carried between frames for SmoothDamp.
    /// </summary>
    float _velocity;

    public float duration;
    public float maxSpeed;
    public bool smooth = true;

    override protected void UpdateDisplay(float current)
    {
        if (this.smooth)
        {
            this.precise = Mathf.SmoothDamp(this.precise, current, ref _velocity, this.duration, this.maxSpeed);
        } else
        {
            this.precise = current;
        }
    }

    override protected void Initialize(Hud hud) {
        this.onlyUpdateOnChange = !this.smooth;
    }
}
