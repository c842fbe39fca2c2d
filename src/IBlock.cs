/*
 * Hideable block exposing position and transform, with registration, destruction and trap-trigger
 * callbacks.
 */
using UnityEngine;

public interface IBlock : IHideable
{
	Position position { get; set; }

	Transform transform { get; }

	void Registered();

	void DestroyBlock();

	void OnTrapTrigger();
}
