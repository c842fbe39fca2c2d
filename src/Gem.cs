/*
 * A collectible gem that starts falling one second after it appears. When picked up it awards ten
 * times its value, records the loot and the achievement, and shows a tinted particle burst and a
 * floating score label before removing itself.
 */
using UnityEngine;
using System.Collections;

public class Gem : Treasure, IPickup {

    public GameObject	pickupEffect;
    public Color		effectColor;
    public int			value;

    /// <summary>
    /// Set on the first Pickup so that any later call returns early and the gem is scored only
    /// once.
    /// </summary>
    private bool		_pickedUp;

    public LootType		type;
	
	public override void Start() {
		base.Start();

		// The gem passes through both of the player's colliders, so the player never physically
		// pushes it.
		Physics.IgnoreCollision(this.collider, Player.main.colliderA);
		Physics.IgnoreCollision(this.collider, Player.main.colliderB);

		StartCoroutine(EnableSequence());
	}

	/// <summary>
	/// Polls Time.time each frame until one second has passed, then turns on gravity and wakes the
	/// body so it starts falling at once.
	/// </summary>
	private IEnumerator EnableSequence() {
		float delay = Time.time + 1f;

		while (Time.time < delay) {
			yield return null;
		}

		this.rigidbody.useGravity = true;
		this.rigidbody.WakeUp();
	}

	private static Color HSLtoRGB(float h, float s, float l) {
		Color newColor = Color.black;

		if (s == 0) {
			newColor.b = l;
			newColor.g = l;
			newColor.r = l;
		} else {
			float t2;

			if (l < 0.5) {
				t2 = l * (1 + s);
			} else {
				t2 = l + s - s * l;
			}

			float t1 = 2 * l - t2;
			newColor.r = HueToRGB(t1, t2, h + (1f/3f));
			newColor.g = HueToRGB(t1, t2, h);
			newColor.b = HueToRGB(t1, t2, h - (1f/3f));
		}

		return newColor;
	}

	private static float HueToRGB(float v1, float v2, float h) {
		if (h < 0) {
			h += 1;
		}

		if (h > 1) {
			h -= 1;	
		}

		if ((6 * h) < 1) {
			return v1 + (v2 - v1) * 6 * h;
		}

		if ((2 * h) < 1) {
			return v2;
		}

		if ((3 * h) < 2) {
			return v1 + (v2 - v1) * ((2f/3f) - h) * 6;
		}

		return v1;
	}

	public override void Pickup() {
		if (_pickedUp) {
			return;
		}

		_pickedUp = true;

		GameObject effect	= (GameObject)Instantiate(this.pickupEffect, this.transform.position, Quaternion.identity);
		effect.GetComponent<ParticleRenderer>().material.SetColor("_TintColor", this.effectColor);
		effect.transform.parent = null;

		// The score is ten times value, so value 5 adds 50. The label shows the amount AddScore
		// returns, not the raw product.
		int pickupScore = GameManager.main.AddScore(this.value * 10);
		GameData.AddLoot(this.type, 1);
		AchievementHelper.PickedUpGem(this.type);

		// The HUD text is placed in viewport coordinates so that it appears over the gem's
		// on-screen position.
		Vector3 viewPos = Camera.main.WorldToViewportPoint(this.transform.position);

		HudTextEffect hudEffect = (HudTextEffect)Instantiate(ReferenceHelper<GameHelper>.main.hudPickupEffect, viewPos, Quaternion.identity);
		hudEffect.transform.parent = null;
		hudEffect.text = ("+" + pickupScore);

		Destroy();
	}
}
