using UnityEngine;

/// <summary>
/// An enumeration of the possible player animations
/// </summary>
public enum CharacterAnimations
{
	Idling,
	Running,
	Falling,
	Hanging,
	HangOn,
	Land,
	Jump,
	HangJump,
	SwingAxe,
	AxeHit,
	Jumping,
	EnterDoor,
	ExitDoor,
	OpenDoor,
	OpenContainer,
	GetMap,
	ShowMap,
	DeathDrown,
	DeathTentacle,
	DeathGeneric,
	DeathSpikesDrop,
	ShoveHorizontal,
	ShoveUp,
	ShoveDown,
	ThrowDynamite,
	DoubleJump,
	Idle1,
	Idle2,
	Idle3,
	Idle4,
	DeathGargoyle,
}
