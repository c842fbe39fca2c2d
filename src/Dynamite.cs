/*
 * Throwable explosive: until Throw it is a kinematic trigger ignored by the player's two
 * colliders; Throw gives it physics, velocity and spin and starts the fuse. When the fuse runs
 * out, Update starts the explosion, which spawns a pooled effect and a sound, breaks unlocked
 * blocks within radius on the ForeMiddleground layer, kills the player if closer than radius, and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class Dynamite : MonoBehaviour {
	
	public Collider collider;
	
	public float fuseTime = 2.0f;
	
	private float _explodeTime;
	
	private bool _thrown = false;
	
	/// <summary>
	/// A one-bit mask, so OverlapSphere sees colliders on that single layer only.
	/// </summary>
	private readonly int _layerMask = 1 << LayerMask.NameToLayer("ForeMiddleground");
	
	public float radius;
	
	public string poolExplosion = "BlockExplosion";
			
	// Use this for initialization
	public void Start () {
		collider.isTrigger = true;
		rigidbody.isKinematic = true;
		
		Physics.IgnoreCollision(Player.main.colliderA, collider);
		Physics.IgnoreCollision(Player.main.colliderB, collider);
	}
	
	public void Throw( Vector3 velocity )
	{
		// A second Throw is ignored, so the fuse cannot be reset.
		if ( _thrown ) return;
		
		_explodeTime = Time.time + fuseTime;
		
		rigidbody.isKinematic = false;
		collider.isTrigger = false;
		rigidbody.velocity = velocity;
		rigidbody.angularVelocity = Random.insideUnitSphere*90;
		
		_thrown = true;
		
	}
	
	public void Update()
	{
		if ( !_thrown ) return;
		
		if ( Time.time > _explodeTime )
		{
			StartCoroutine(ExplodeSequence());
		}
	}
	
	IEnumerator ExplodeSequence()
	{
	
		Debug.Log ("Boom!");
		
		var dust = ObjectPool.GetRandomSpawnable( poolExplosion );
		if ( dust != null )
			Object.Instantiate(dust, this.transform.position, this.transform.rotation);
		
		AudioClip sound = SoundManagerTheme.main.GetSound("blockBreak");
		AudioSource.PlayClipAtPoint(sound, this.transform.position);
			
		Collider[] neighbours = Physics.OverlapSphere(transform.position, radius, _layerMask);
		
		foreach( var other in neighbours )
		{
			// Blocks are found through the attached rigidbody, so a block's child colliders count
			// too.
			if (other.attachedRigidbody != null)
			{
				var block = other.attachedRigidbody.GetComponent<Block>();
				if ( block != null && !block.locked )
					block.Break();
			}
		}
		
		if ( Vector3.Distance(this.transform.position, Player.main.transform.position) < radius )
		{
			Player.main.Die( new DieArgs( DeathCause.Squish, null ) );
		}
		
		Destroy(this.gameObject);
		
		yield break;
	}
}
