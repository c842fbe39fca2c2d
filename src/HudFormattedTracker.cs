/*
 * Shows the smoothed HUD value rounded to an integer between prefix and postfix; prefix "x" and
 * 2.6 give "x3".
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Formatted Counter")]
class HudFormattedTracker : HudSmoothNumberTracker
{
    public string prefix;
    public string postfix;
    public bool emptyWhenZero;

    override protected void UpdateDisplay(float current)
    {
        base.UpdateDisplay(current);
        int display = Mathf.RoundToInt(precise);

        // The test uses the rounded value, so 0.4 also blanks the label.
        if (emptyWhenZero && display == 0) {
            guiText.text = "";
        } else {
            guiText.text = prefix + display + postfix;
        }
    }
}
