/// <summary>
/// Single-method contract for objects that respond to an interaction call.
/// </summary>
public interface IInteractable
{
	void Interact();
}
