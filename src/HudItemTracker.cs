using UnityEngine;

[AddComponentMenu("HUD/Hud Item")]
public class HudItemTracker : HudTracker
{
    public Vector2 start;
    public Vector2 end;
    public Vector3 targetPos;

    bool _collect;

    float _current = 0f;
    float _velocity = 0f;

    Rect _startInset;
    GUITexture _guiTexture;

    protected void LateUpdate()
    {
        // startup problem -- guitexture usually unreferenced until some unknown length of time into game, so wait
        if (Time.timeSinceLevelLoad < 2)
        {
            return;
        }

        GUITexture guiTexture = this._guiTexture;

        float targetValue = _collect ? 1 : 0;

        // Hidden once almost back at the start, so it never shows at its world point.
        guiTexture.enabled = _current > 0.05F;

        // Stops work once settled; exact equality relies on SmoothDamp landing on the target.
        if (_current == targetValue) return;

        _current = Mathf.SmoothDamp(_current, targetValue, ref _velocity, 0.3F);

        // update start in screenspace (updates even if camera position changed!)
        start = (Vector2) Camera.main.WorldToViewportPoint(targetPos);

        // update current position
        Vector3 position;
        position.x = Mathf.Lerp(start.x, end.x, _current);
        position.y = Mathf.Lerp(start.y, end.y, _current);
        position.z = transform.position.z;
        transform.position = position;

        Rect pixelInset = guiTexture.pixelInset;
        // At 0 the texture is centred on the position; at 1 it returns to its original inset.
        pixelInset.x = Mathf.Lerp(-pixelInset.width / 2F, _startInset.x, _current);
        pixelInset.y = Mathf.Lerp(-pixelInset.height / 2F, _startInset.y, _current);
        guiTexture.pixelInset = pixelInset;
    }


    protected override void UpdateDisplay(float current)
    {
        // tell LateUpdate to move or not to move
        this._collect = current == 1F;
    }


    protected override void Initialize(Hud hud) {
        this._guiTexture = guiTexture;
        this._startInset = _guiTexture.pixelInset;

        // move off screen
        transform.position = new Vector3(-1, -1, -1);
    }
}
