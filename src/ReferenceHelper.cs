using UnityEngine;

/// <summary>
/// Base of the scene's reference holders (GameHelper, ThemeHelper): the one in the scene makes
/// itself main on Awake, and its fields can be reached by name.
/// </summary>
public class ReferenceHelper<T> : MonoBehaviour where T : ReferenceHelper<T>
{
	public static T main;

	public void Awake()
	{
		main = (T)this;
	}

	/// <summary>
	/// The main helper's field of that name, or null when it has none of that type.
	/// </summary>
	public static TC Get<TC>(string name) where TC : Component
	{
		var field = typeof(T).GetField(name);
		return field == null ? null : field.GetValue(main) as TC;
	}
}
