/*
 * A draggable handle for the options menu. OnMouseDown records the press point and handle
 * position. While button 0 is held, LateUpdate moves the handle by the mouse offset, clamped to
 * min..max, and turns its position on the slider's axis into a 0..1 percent, raising onChange when
 * that changes. SetPercent places the handle from a stored percent without raising onChange.
 */
using UnityEngine;

[AddComponentMenu("HUD/Hud Slider")]
public class HudSlider : MenuClickableBase
{
    public enum Type
    {
        Horizontal,
        Vertical
    }


    public Type type;
    public Vector2 min;
    public Vector2 max;

    bool _dragged = false;
    Vector2 _startClickPosition;
    Vector2 _startPosition;

    internal float percent;

    internal event System.Action<float> onChange;

    /// <summary>
    /// Fetched lazily in SetPercent, LateUpdate and OnMouseDown, whichever runs first.
    /// </summary>
    GUITexture _guiTexture;


    public void SetPercent(float newPercent)
    {
        if (!_guiTexture)
        {
            _guiTexture = guiTexture;
        }

        percent = newPercent;

        Rect pixelInset = _guiTexture.pixelInset;

        if (type == Type.Horizontal)
        {
            // Only the slider's own axis moves; the other coordinate keeps its value.
            pixelInset.x = Mathf.Lerp(min.x, max.x, percent);
        } else {
            pixelInset.y = Mathf.Lerp(min.y, max.y, percent);
        }

        _guiTexture.pixelInset = pixelInset;
    }



    public void LateUpdate()
    {
        if (!this._dragged) return;
        // The drag ends once button 0 is no longer held, independently of OnMouseUp.
        if (!Input.GetMouseButton(0))
        {
            this._dragged = false;
            return;
        }

        // The handle keeps its grab offset: pressed at x 300 with the handle at 50, the mouse at
        // 320 puts it at 70.
        Vector2 mouseOffset = Input.mousePosition - (Vector3) this._startClickPosition;
        Vector2 position = this._startPosition + mouseOffset;
        // Both axes are clamped, so a horizontal handle's y is also held within min.y..max.y.
        position = this.ClampPosition(position);

        if (!_guiTexture) {
            _guiTexture = guiTexture;
        }

        Rect pixelInset = _guiTexture.pixelInset;

        pixelInset.x = position.x;
        pixelInset.y = position.y;

        _guiTexture.pixelInset = pixelInset;


        float oldPercent = percent;

        if (type == Type.Horizontal)
        {
            // With min.x 0 and max.x 200, a handle at 50 gives 0.25.
            percent = Mathf.InverseLerp(min.x, max.x, position.x);
        } else {
            percent = Mathf.InverseLerp(min.y, max.y, position.y);
        }

        // Listeners fire only on an actual change, not every frame of a held drag.
        if (oldPercent != percent && onChange != null)
        {
            onChange(percent);
        }
    }


    Vector2 ClampPosition(Vector2 position)
    {
        position.x = Mathf.Clamp(position.x, min.x, max.x);
        position.y = Mathf.Clamp(position.y, min.y, max.y);

        return position;
    }


    /// <summary>
    /// Takes hold of the handle where it is pressed; LateUpdate moves it until the button is let go.
    /// </summary>
    public void OnMouseDown()
    {
        if (!MayClick()) {
            return;
        }

        if (!_guiTexture) {
            _guiTexture = guiTexture;
        }

        _dragged = true;
        _startClickPosition = Input.mousePosition;
        _startPosition = new Vector2(_guiTexture.pixelInset.x, _guiTexture.pixelInset.y);
    }


    public void OnMouseUp()
    {
        if (!MayClick()) {
            return;
        }

        _dragged = false;
    }
}
