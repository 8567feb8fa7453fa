/// <summary>
/// Lists game states as enum values; Transition is the zero value and so the default.
/// </summary>
public enum GameState
{
	Transition,
	Start,
	Play,
	GameOver,
	Win,
	Pause,
}
