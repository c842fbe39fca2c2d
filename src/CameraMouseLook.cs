/*
 * Turns the camera toward the mouse pointer, scaled by its offset from screen centre.
 */
using UnityEngine;

public class CameraMouseLook : MonoBehaviour
{
    public Vector2 scale;
    public void LateUpdate()
    {
        float mouseX = (Input.mousePosition.x / Screen.width) - 0.5f;
        float mouseY = (Input.mousePosition.y / Screen.height) - 0.5f;

        // Pointer at the right edge gives mouseX 0.5, so scale.x 2 aims 45 degrees right.
        Vector3 targetDir = Vector3.forward + Vector3.right * mouseX * scale.x + Vector3.up * mouseY * scale.y;
        transform.localRotation = Quaternion.LookRotation(targetDir, Vector3.up);
    }
}
