/// <summary>
/// Gives a name to a scene number; Game, scene 2, is its only member.
/// </summary>
public enum CommonScenes {
	Game = 2
}
