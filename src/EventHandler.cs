/// <summary>
/// Generic game event delegate
/// </summary>
public delegate void EventHandler();
