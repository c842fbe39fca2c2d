/*
 * Scales a GUITexture's pixel inset width, height or both from a smoothed HUD value, mapping
 * minValue..maxValue onto minScale..maxScale.
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Bar")]
class HudBarTracker : HudSmoothNumberTracker
{
    public Axis axis;
    public float minScale;
    public float maxScale;

    bool _inverse = false;
    public float minValue;
    public float maxValue = 1F;


    override protected void Initialize(Hud hud)
    {
        base.Initialize(hud);

        // Reversed scales are swapped and flagged, and UpdateDisplay lerps backwards, so the
        // configured mapping holds: minScale 100, maxScale 20 still gives 100 at fraction 0.
        if (minScale > maxScale)
        {
            _inverse = true;
            float tempScale = minScale;
            minScale = maxScale;
            maxScale = tempScale;
        }
    }


    override protected void UpdateDisplay(float current)
    {
        base.UpdateDisplay(current);
        Rect pixelInset = guiTexture.pixelInset;
        // Uses the smoothed value; InverseLerp clamps to 0..1, so values outside the range stay at
        // an end.
        float fraction = Mathf.InverseLerp(minValue, maxValue, precise);
        float scale;

        if (_inverse)
        {
            scale = Mathf.Lerp(maxScale, minScale, fraction);
        } else
        {
            scale = Mathf.Lerp(minScale, maxScale, fraction);
        }

        switch (axis)
        {
            case Axis.Horizontal:
            {
                pixelInset.width = scale;
            } break;
            case Axis.Vertical:
            {
                pixelInset.height = scale;
            } break;
            case Axis.Both:
            {
                pixelInset.width = scale;
                pixelInset.height = scale;
            } break;
        }

        guiTexture.pixelInset = pixelInset;
    }
}
