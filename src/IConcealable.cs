/*
 * Exposes an object's Unity Animation component to callers that need it.
 */
using UnityEngine;

public interface IConcealable
{
	Animation animation { get; }
}
