using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A feeler of the player: a ray from the sensor along its forward axis, as long as the sensor
/// is scaled on that axis. It touches when the ray meets a solid collider of the tower's layer.
/// A disabled sensor is updated by its player when needed.
/// </summary>
public class Sensor : MonoBehaviour
{
	int _layerMask;

	public bool Touching;
	public RaycastHit[] obstacles = new RaycastHit[0];

	public void Start()
	{
		_layerMask = 1 << LayerMask.NameToLayer("ForeMiddleground");
	}

	public void Update()
	{
		var hits = new List<RaycastHit>();
		foreach (RaycastHit hit in Physics.RaycastAll(transform.position, transform.forward, transform.lossyScale.z, _layerMask))
		{
			if (!hit.collider.isTrigger) hits.Add(hit);
		}
		obstacles = hits.ToArray();
		Touching = obstacles.Length > 0;
	}
}
