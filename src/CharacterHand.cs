/*
 * Pins a held object to the hand after animation each frame, copying the hand's position and
 * rotation and resetting its local scale to one.
 */
using UnityEngine;

public class CharacterHand : MonoBehaviour
{
    private Vector3 offset;
    private Quaternion angle = Quaternion.identity;
    private Vector3 scale = Vector3.one;
    private Transform _held;
    private Transform _transform;

    public Transform heldObject
    {
        get
        {
            return _held;
        }
        set
        {
            // Cached here; LateUpdate reads it only once a held object was set.
            _transform = transform;
            _held = value;
            if (_held != null)
            {
                _held.localScale = scale;
            }
        }
    }

    public void LateUpdate()
    {
        if (!_held)
            return;
        _held.position = _transform.TransformPoint(offset);
        _held.rotation = _transform.rotation*angle;
    }
}
