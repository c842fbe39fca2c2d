/// <summary>
/// Objects that hide or show, optionally animated, raising the Hidden and Shown events.
/// </summary>
public interface IHideable
{
	event EventHandler Hidden;

	event EventHandler Shown;

	bool hidden { get; }

	void Refresh();

	void Hide(bool playAnimation, bool gameManagerReady);

	void Show(bool playAnimation, bool gameManagerReady);

	void UpdateHidden();
}
