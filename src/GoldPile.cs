/*
 * A gold pile that is either collected or, if it tips over, turned into a new gold stream. Each
 * physics step, FixedUpdate reapplies the pile's starting rotation. When dripping is allowed and
 * the body spins fast enough, it spawns a GoldStream at the side the pile tips toward, hands over
 * its value and its place in GameManager's treasure list, and destroys itself 1.5 seconds later.
 * Pickup instead pays out ten times value in chunks of up to 100. The _pickedUp and _dripping
 * flags keep the two paths apart.
 */
using UnityEngine;
using System.Collections;

public class GoldPile : Treasure, IPickup {

	public Collider				left;
	public Collider				right;

	public GoldStream			stream;

	public int				 	value;

	private Vector3				_dripPosition;
	private bool				_dripping;
	private Vector3				_newPosition;

	/// <summary>
	/// Dripping is checked only when this value is at least 1.
	/// </summary>
	public float				allowDripping;
	private float				_creationTime;
	private bool				_collisionHandled;

	private bool				_pickedUp;

	public GameObject			pickupEffect;

	/// <summary>
	/// Captured in Awake and reapplied every FixedUpdate, so the pile never visibly rotates even
	/// though its angular velocity is read to decide which way it tips.
	/// </summary>
	private Quaternion			_myRotation;
	
	public void Awake() {
		_myRotation = this.transform.rotation;
		_creationTime = Time.time;

		AudioSource.PlayClipAtPoint(SoundManagerMain.main.GetSound("goldStream"), this.transform.position);
	}
	
	public override void Start() {
		base.Start();

		Physics.IgnoreCollision(this.left, Player.main.colliderA);
		Physics.IgnoreCollision(this.left, Player.main.colliderB);

		Physics.IgnoreCollision(this.right, Player.main.colliderA);
		Physics.IgnoreCollision(this.right, Player.main.colliderB);
	}

	public void FixedUpdate() {
		if (_pickedUp) {
			return;
		}

		if (allowDripping >= 1f) {
			if (_dripping == false) {
				// A positive z spin above 0.5 drips from the left collider, and a negative spin
				// below -0.5 drips from the right. Spins in between leave the pile as it is.
				if (this.rigidbody.angularVelocity.z > 0.5f) {
					_newPosition = this.left.transform.position;
					this.StartDripping();
				} else if (this.rigidbody.angularVelocity.z < -0.5f) {
					_newPosition = this.right.transform.position;
					this.StartDripping();
				}
	        } else {
	        	// While dripping, the body is pinned halfway between where dripping began and the
	        	// stream's spawn point, so (0,0,0) and (1,2,0) give (0.5,1,0).
	        	this.rigidbody.position = _dripPosition + (_newPosition - _dripPosition) / 2;
	        }
		}

        this.rigidbody.position = new Vector3(this.rigidbody.position.x, this.rigidbody.position.y, this.rigidbody.position.z);
        this.rigidbody.rotation = _myRotation;
	}

	private void StartDripping() {
		// value is set right after Instantiate, before the stream's Start runs, so the stream
		// keeps this amount unless it is zero.
		GoldStream goldStream = (GoldStream)Instantiate(stream, _newPosition, _myRotation);
		goldStream.value = this.value;

		// Swapping the entry keeps the treasure list pointing at the object that now holds the
		// gold.
		GameManager.main.treasures.Remove(this);
		GameManager.main.treasures.Add(goldStream);

		_dripPosition = this.transform.position;
		_dripping = true;

		this.animation.CrossFade("pile_disappear");

		// A young pile starts the disappear clip partway through: one created 0.4 seconds ago
		// starts it at 1.1 seconds, and a pile older than 1.5 seconds leaves the clip time unset.
		float timeTillCrossover = 1.5f - (Time.time - _creationTime);
		if (timeTillCrossover > 0) {
			this.animation["pile_disappear"].time = timeTillCrossover;
		}

		StartCoroutine(this.DestroySequence(1.5f));
	}

	IEnumerator DestroySequence(float delay) {
		float timeToDestory = Time.time + delay;

		while (Time.time < timeToDestory) {
			yield return null;
		}

		Destroy(this.gameObject);
	}

	public override void Pickup() {
		// A pile that has begun dripping can't be collected, and a second pickup is ignored.
		if (_pickedUp || _dripping) {
			return;
		}

		_pickedUp = true;

		GameObject effect	= (GameObject)Instantiate(this.pickupEffect, this.transform.position, _myRotation);
		effect.transform.parent = null;

		AchievementHelper.PickedUpGold();

		StartCoroutine(this.Score());
	}

	IEnumerator Score() {

		this.animation.CrossFade("pile_disappear");
		// The score is paid in steps of at most 100, 0.35 seconds apart. Value 25 gives 250, paid
		// as 100, 100, then 50, each step with its own label and gold loot entry.
		int actualScore = this.value * 10;

		while (actualScore > 0) {
			Vector3 viewPos = Camera.main.WorldToViewportPoint(this.transform.position);

			HudTextEffect effect = (HudTextEffect)Instantiate(ReferenceHelper<GameHelper>.main.hudPickupEffect, viewPos, Quaternion.identity);
			effect.transform.parent = null;

			int pickupScore = GameManager.main.AddScore(Mathf.Min(actualScore, 100));
			
			effect.text = ("+" + pickupScore);
			actualScore -= 100;

			GameData.AddLoot(LootType.Gold, pickupScore);

			// Wait a bit.
			float delay = Time.time + 0.35f;
			while (Time.time < delay) {
				yield return null;
			}
		}

		this.Destroy();
	}
	
}
