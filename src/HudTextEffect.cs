/*
 * Copies text into a label and its shadow on Start; Destroy removes the whole GameObject.
 */
using UnityEngine;

[AddComponentMenu("HUD/Text Effect")]
public class HudTextEffect : MonoBehaviour
{
    public string text;

    public GUIText guiText;
    public GUIText guiShadow;

    public void Start() {
        this.guiText.text = this.text;
        this.guiShadow.text = this.text;
    }

    public void Destroy() {
        Destroy(gameObject);
    }
}
