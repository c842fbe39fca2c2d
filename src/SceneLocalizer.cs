using UnityEngine;

/// <summary>
/// Translates the texts of the text types (TextMesh, GUIText) under a transform, hidden ones too.
/// </summary>
public static class SceneLocalizer
{
	public static void LocalizeTypes(Transform root)
	{
		foreach (TextMesh textMesh in root.GetComponentsInChildren<TextMesh>(true))
		{
			textMesh.text = L.Get(textMesh.text, Context(textMesh));
		}
		foreach (GUIText guiText in root.GetComponentsInChildren<GUIText>(true))
		{
			guiText.text = L.Get(guiText.text, Context(guiText));
		}
	}

	/// <summary>
	/// The scene and the object, e.g. "menu new - levelName".
	/// </summary>
	private static string Context(Component component)
	{
		return Application.loadedLevelName + " - " + component.name;
	}
}
