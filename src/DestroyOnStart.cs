/*
 * Destroys its own game object delay seconds after Start runs, unless enabled is false.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Special/Destroy on start")]
public class DestroyOnStart : MonoBehaviour
{ 
    public float delay = 0;

    public bool enabled = true;

	public IEnumerator Start()
	{
        if (!enabled)
            yield break;
	
        // With delay 0 the loop never runs and the object is destroyed within the Start call
        // itself.
        float limit = Time.time + delay;
        while (Time.time < limit)
            yield return null;

        Destroy(gameObject);
    }
}
