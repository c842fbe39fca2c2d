/*
 * Moves a GUITexture's pixel inset from start to end as the tracked value goes from minValue to a
 * maximum read once from another HUD variable.
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Position")]
class HudPositionTracker : HudTracker
{
    public Vector2 start;
    public Vector2 end;

    public float minValue;
    public HudVars maxValueVariable;

    float _maxValue;

    protected override void UpdateDisplay(float current)
    {
        // InverseLerp clamps, so values beyond either bound keep the inset at start or end.
        float position = Mathf.InverseLerp(minValue, _maxValue, current);

        GUITexture guiTexture = this.guiTexture;
        Rect pixelInset = guiTexture.pixelInset;

        pixelInset.x = Mathf.Lerp(start.x, end.x, position);
        pixelInset.y = Mathf.Lerp(start.y, end.y, position);

        guiTexture.pixelInset = pixelInset;
    }


    protected override void Initialize(Hud hud) {
        // Read once with 2 added; later changes are ignored. If it falls below minValue, bounds
        // and endpoints both swap, so minValue still maps to the configured start: LevelDepth -20
        // gives -18, under a minValue of 0.
        _maxValue = hud.GetData(maxValueVariable) + 2F;

        if (_maxValue < minValue)
        {
            float oldMax = _maxValue;
            _maxValue = minValue;
            minValue = oldMax;

            Vector2 oldStart = start;
            start = end;
            end = oldStart;
        }
    }
}
