/// <summary>
/// Single-method contract for objects that act when they are picked up.
/// </summary>
public interface IPickup
{
	void Pickup();
}
