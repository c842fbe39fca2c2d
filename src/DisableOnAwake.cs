/*
 * Deactivates its game object and all its children, either immediately in Awake or, when delay is
 * positive, after delay seconds through a coroutine that polls Time.time once per frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Special/Disable on awake")]
public class DisableOnAwake : MonoBehaviour
{ 
    public float delay = 0;

    public bool enabled = true;

	private void Awake()
	{
        if (!enabled)
            return;

        if(delay <= 0)
            Disable();
        else
            StartCoroutine(Delayed());

	}
	
	private void Disable()
	{
	    gameObject.SetActiveRecursively(false);
	}
	
	private IEnumerator Delayed()
	{
        float limit = Time.time + delay;
        while (Time.time < limit)
            yield return null;

        Disable();
    }
}
