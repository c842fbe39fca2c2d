/// <summary>
/// Screens the menu can switch to.
/// </summary>
public enum SubMenuType
{
	Main,
	Blackboard,
	OptionsSound,
	OptionsGraphics,
	OptionsDifficulty,
	Journal,
	Maps,
	Characters,
	GameOver,
	// No sub-menu open: the overview, which is the main menu.
	None = Main
}
