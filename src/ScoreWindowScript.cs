/*
 * Write-only properties format a score and multiplier into two GUIText labels, while Show and Hide
 * toggle this object and its children.
 */
using UnityEngine;

public class ScoreWindowScript: MonoBehaviour {

    public GUIText text;
    public GUIText multiplier;
    public int points {
        set {
            // The #,# format adds group separators, so 12345 shows as 12,345 in an en-US culture,
            // and zero shows as an empty label.
            text.text = value.ToString("#,#");
        }
    }
    public float factor {
        set {
            // F1 always keeps one decimal, so 2 shows as x 2.0.
            multiplier.text = "x " + value.ToString("F1");
        }
    }
    public void Show() {
        gameObject.SetActiveRecursively(true);
    }
    public void Hide() {
        gameObject.SetActiveRecursively(false);
    }
}
