/*
 * A falling stream of gold that raycasts straight down to find where it lands and waits for a time
 * that grows with the drop height. It then creates a GoldPile there carrying its value and
 * replaces itself with the pile in GameManager's treasure list.
 */
using UnityEngine;
using System.Collections;

public class GoldStream : Treasure {

	public ParticleEmitter		particles;
	public GoldPile				goldPile;

	private Vector3				_spawnPosition;

	public int					minValue;
	public int					maxValue;

	/// <summary>
	/// Zero means unset; a GoldPile assigns it before Start runs, otherwise Start rolls one.
	/// </summary>
	internal int				value;

	private readonly int		_layerMask = 1 << LayerMask.NameToLayer("ForeMiddleground");

	public override void Start() {
		base.Start();

		if (value == 0) {
			// Integer division drops the ones digit, so minValue 55 and maxValue 120 give bounds 5
			// and 13, and the draw is scaled back to a multiple of ten.
			value = (GameManager.random.Next(minValue / 10, maxValue / 10 + 1)) * 10;
		}

		RaycastHit hit;
		// If nothing on that layer lies within 1000 units below, no pile is spawned.
		if (Physics.Raycast(this.particles.transform.position, -Vector3.up, out hit, 1000f, _layerMask)) {
			_spawnPosition = hit.point;
			StartCoroutine(SpawnSequence());
		}

		AudioSource.PlayClipAtPoint(SoundManagerMain.main.GetSound("goldStream"), this.transform.position);
	}

	public void OnDrawGizmos() {
		Gizmos.DrawSphere(_spawnPosition, 0.1f);
	}

	IEnumerator SpawnSequence() {
		// Waits half a second per unit of height, so a stream 6 units above the hit point waits 3
		// seconds.
		float duration	= (this.transform.position.y - _spawnPosition.y) * 0.5f;

		float delay		= Time.time + duration;

		while (Time.time < delay) {
			yield return null;
		}

		GoldPile pile = (GoldPile)Instantiate(this.goldPile, _spawnPosition, this.transform.rotation);
		
		GameManager.main.treasures.Remove(this);
		GameManager.main.treasures.Add(pile);

		pile.value = this.value;
		
		yield return null;
		yield return null;
		
		// Two frames later, reapplies the stream's rotation if the pile still exists.
		if (pile != null) {
			pile.transform.rotation = this.transform.rotation;
			yield return null;
		}
	}
}
