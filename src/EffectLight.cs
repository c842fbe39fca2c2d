/*
 * Light flash: it moves the light's range from its starting value to targetRange over attackTime
 * seconds, then fades intensity from 1 to 0 over releaseTime.
 */
using UnityEngine;
using System.Collections;

public class EffectLight : MonoBehaviour {

	public float attackTime = 1.0f;
		
	public float releaseTime = 1.0f;
	
	public float targetRange = 5.0f;
	
	float _initialRange;
	
	void Start()
	{
		_initialRange = light.range;
		StartCoroutine(EffectSequence());
	}
		
	IEnumerator EffectSequence()
	{
	
		float t = 0;
			
		while( t < 1.0f )
		{
			t += Time.deltaTime / attackTime;
			// Mathf.Lerp clamps t, so an overshoot past 1 holds targetRange.
			light.range = Mathf.Lerp(	_initialRange, targetRange, t );
			yield return null;
		}
			
		t = 0;
			
		while( t < 1.0f )
		{
			t += Time.deltaTime / releaseTime;
			light.intensity = Mathf.Lerp(1.0f, 0, t);
			yield return null;
		}
	}
	
}
