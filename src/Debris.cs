/*
 * Debris piece: it spins randomly on wake, is destroyed after falling ten units below the main
 * camera, and breaks, spawning a pooled effect and a sound, on collision or once it stops falling.
 */
using UnityEngine;

public class Debris : MonoBehaviour {

	public float spinForce = 30f;
	
	void Awake() {
		
		if ( spinForce > 0 )
		{
			// Spin magnitude ranges from 0 to spinForce radians per second.
			this.rigidbody.angularVelocity = Random.insideUnitSphere * spinForce;
		}
		
		// enable renderer BEFORE usage pool calls script!
		if ( this.renderer ) this.renderer.enabled = true;
	}
		
	void Update(){
		var p = transform.position;
		
		if ( p.y < Camera.main.transform.position.y-10  )
			Object.Destroy(gameObject); // remove if below floor
			
		// Upward motion or downward speed under 0.01 counts as stopped, so the piece breaks.
		if ( rigidbody.velocity.y > -0.01f )
			Break();
	}
	
	public string poolExplosion = "BlockExplosion";
	
	public string breakSoundName = "blockBreak";
	
	public bool breakOnCollision = true;
	
	void OnCollisionEnter( Collision collision )
	{
		Debug.Log ("Debris hit "+collision.collider.gameObject.name, collision.collider);
		
		if ( breakOnCollision )
		{
		
			Break();
		}
	}
	
	public void Break()
	{
	
		// An empty name skips the effect or the sound; the object is destroyed either way.
		if ( poolExplosion != "" )
		{
			Spawnable explosion = ObjectPool.GetRandomSpawnable( poolExplosion );
			if ( explosion != null )
				Object.Instantiate(explosion, this.transform.position, this.transform.rotation);
		}

		if ( breakSoundName != "" )
		{
			var sound = SoundManagerTheme.main.GetSound(breakSoundName);
			AudioSource.PlayClipAtPoint(sound, this.transform.position);
		}
		
		Object.Destroy(gameObject);
	}
	
}
