/*
 * Base for proximity triggers. Each frame, while the player is alive, usable is set and enabled is
 * at least 1, it tests the player's position against a sphere or a local box. It then calls
 * OnTrigger either directly or once a throttled linecast from raycastOrigin finds nothing on the
 * ForeMiddleground layer in between. Subclasses implement OnTrigger and set usable, which starts
 * false.
 */
using UnityEngine;

public abstract class Trigger : MonoBehaviour
{
	public Transform raycastOrigin;
	public bool raycastBackwards;

	const float _RaycastDelay = 1f/10; //won't raycast more than every 10th second
	/// <summary>
	/// Between casts, _raycastSuccess keeps the last result, so for up to a tenth of a second the
	/// trigger acts on an old answer.
	/// </summary>
	float _nextRaycast;
	bool _raycastSuccess;

	/// <summary>
	/// Values below 1 stop Update from testing.
	/// </summary>
	public float enabled = 1;
	public TriggerType type;
	public TriggerDirection directions;
	public float distance;
	/// <summary>
	/// Box extents: depth lies along local x, width along local y and height along local z, each
	/// centred on the trigger.
	/// </summary>
	public float height;
	public float width;
	public float depth;

	protected bool usable;

	protected abstract void OnTrigger();
	
	/// <summary>
	/// A bit mask holding only the ForeMiddleground layer, so only colliders on that layer block
	/// the line of sight.
	/// </summary>
	static readonly int _LayerMask = 1<<LayerMask.NameToLayer("ForeMiddleground");
	float _gizmoLineEnabledTime;

	public string usingSphere = "=====";
	public string usingBox = "=====";

	public void OnDrawGizmosSelected() {
		Gizmos.color = new Color(.2f, .5f, .2f);
		
		if (type == TriggerType.Sphere) {
			Gizmos.DrawWireSphere(transform.position, distance);
		} else if (type == TriggerType.Box) {
			Vector3 front = transform.TransformPoint(depth/2, width/2, height/2);
			Vector3 back = transform.TransformPoint(-depth/2, -width/2, -height/2);
			Gizmos.DrawWireCube((front+back)/2, front-back);
			Gizmos.DrawIcon(front, "arrow.psd");
			Gizmos.DrawIcon(back, "location.psd");
			if (Player.main != null) {
				Gizmos.DrawIcon(Player.main.transform.position, "avatar.psd");
			}
		}
	}

	public void OnDrawGizmos() {
		if (type == TriggerType.Sphere) {
			// The icon marks a trigger with no usable size.
			if (distance <= 0) {
				Gizmos.DrawIcon(transform.position, "avatar.psd");
			}
		} else if (type == TriggerType.Box) {
			if (height <= 0 || width <= 0 || depth <= 0) {
				Gizmos.DrawIcon(transform.position, "avatar.psd");
			}
		}
		// Draws the line of sight for one second after the player was last inside the volume.
		if (raycastOrigin != null && Player.main != null && Time.time < _gizmoLineEnabledTime + 1) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine(raycastOrigin.position, Player.main.transform.position);
		}
	}

	public void Update() {
		if (Player.main.dead || !usable || enabled < 1) {
			return;
		}
		
		if (type == TriggerType.Sphere) {
			Vector3 pPos = Player.main.transform.position;
			Vector3 tPos = transform.position;
			if (directions == TriggerDirection.OnlyAbove && pPos.y < tPos.y) {
				return;
			}
			if (directions == TriggerDirection.OnlyBelow && pPos.y > tPos.y) {
				return;
			}
			if (directions == TriggerDirection.OnlyLeft) {
				// Scaled along the trigger's right axis, the summed components are the distance of the
				// trigger ahead of the player; returns when the player is not on its left.
				Vector3 pTPos = Vector3.Scale(pPos, transform.right);
				Vector3 tTPos = Vector3.Scale(transform.position, transform.right);
				float dist = Vector3.Dot(tTPos - pTPos, Vector3.one);
				if(dist <= 0) {
					return;
				}
			}
			if (directions == TriggerDirection.OnlyRight) {
				// This mirrors the left test. With right = (1,0,0), the trigger at x 5 and the
				// player at x 7, the sum is 2, so the player counts as being on the right.
				Vector3 pTPos = Vector3.Scale(pPos, -transform.right);
				Vector3 tTPos = Vector3.Scale(transform.position, -transform.right);
				float dist = Vector3.Dot(tTPos - pTPos, Vector3.one);
				if (dist <= 0) {
					return;
				}
			}
			if (Vector3.Distance(pPos, tPos) < distance) {
				TriggerTrap();
			}
		} else if (type == TriggerType.Box) {
			// The bounds are inclusive: the method returns only when a point lies strictly outside
			// a half-extent.
			Vector3 loc = transform.InverseTransformPoint(Player.main.transform.position);
			if (loc.y > width/2) return;
			if (loc.y < -width/2) return;
			if (loc.x > depth/2) return;
			if (loc.x < -depth/2) return;
			if (loc.z > height/2) return;
			if (loc.z < -height/2) return;
			TriggerTrap();
		}
	}

	private void TriggerTrap()
	{
		_gizmoLineEnabledTime = Time.time;

		if (raycastOrigin == null)
		{
			OnTrigger();
			return;
		}

		if (Time.time >= _nextRaycast)
		{
			_nextRaycast = Time.time + _RaycastDelay;
			if (raycastBackwards)
			{
				// Linecast returns true when something blocks, so the result is negated. The
				// direction matters because a linecast ignores a collider it starts inside.
				_raycastSuccess = !Physics.Linecast(Player.main.transform.position, raycastOrigin.position, _LayerMask);
			}
			else
			{
				_raycastSuccess = !Physics.Linecast(raycastOrigin.position, Player.main.transform.position, _LayerMask);
			}
		}
		
		if (_raycastSuccess)
		{
			OnTrigger();
		}
	}

	public enum TriggerType {
		Sphere, Box
	}
	public enum TriggerDirection {
		All, OnlyAbove, OnlyBelow, OnlyLeft, OnlyRight
	}
}
