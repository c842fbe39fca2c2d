/// <summary>
/// Medal tiers numbered 0 to 4: None, Wood, Bronze, Silver, Gold.
/// </summary>
public enum MedalLevel
{
	None,
	Wood,
	Bronze,
	Silver,
	Gold
}
