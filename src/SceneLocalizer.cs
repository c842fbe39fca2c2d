using UnityEngine;

/// <summary>
/// Translates the texts of the text types (TextMesh, GUIText) under a transform, hidden ones too.
/// </summary>
public static class SceneLocalizer
{
	public static void LocalizeTypes(Transform root)
	{
		foreach (TextMesh text in root.GetComponentsInChildren<TextMesh>(true))
		{
			text.text = L.Get(text.text, Context(text));
		}
		foreach (GUIText text in root.GetComponentsInChildren<GUIText>(true))
		{
			text.text = L.Get(text.text, Context(text));
		}
	}

	/// <summary>
	/// The scene and the object, e.g. "menu new - levelName".
	/// </summary>
	private static string Context(Component text)
	{
		return Application.loadedLevelName + " - " + text.name;
	}
}
