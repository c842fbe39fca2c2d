/*
 * Shows the smoothed HUD value as a whole number; Mathf.RoundToInt sends halves to the even
 * number, so 2.5 shows 2.
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Counter")]
class HudCounterTracker : HudSmoothNumberTracker
{
    override protected void UpdateDisplay(float current)
    {
        base.UpdateDisplay(current);
        guiText.text = Mathf.RoundToInt(precise).ToString();
    }
}
