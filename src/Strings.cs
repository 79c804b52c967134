/// <summary>
/// Texts shown outside the game's screens.
/// </summary>
public static class Strings {

	public static string[] NotificationTitles = {
		"The zombies are back!",
		"Your squad needs you!",
		"The horde is growing!"
	};
}
