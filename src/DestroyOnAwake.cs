/*
 * Destroys its own game object in Awake unless the enabled flag is false.
 */
using UnityEngine;

[AddComponentMenu("Special/Destroy on awake")]
public class DestroyOnAwake : MonoBehaviour
{ 
    public bool enabled = true;
	private void Awake()
	{
        if (!enabled)
            return;
        Destroy(gameObject);
	}
}
