/*
 * Raises onClicked on mouse release only when MayClick allows it and the inherited mouseOver flag
 * is set, so pressing and dragging off the button cancels the click.
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Button")]
public class HudButton : MenuClickableBase
{
    internal event EventHandler onClicked;


    public void OnMouseUp()
    {
        if (!MayClick()) {
            return;
        }

        if (!mouseOver) {
            return;
        }

        if (this.onClicked != null) {
            this.onClicked();
        }
    }
}
