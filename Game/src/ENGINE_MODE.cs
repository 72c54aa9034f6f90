// The game engine's run state (GE_GameEngine._currentMode).
public enum ENGINE_MODE
{
	menu,
	intro,
	gameplay,
	paused,
	dead,
	replay
}
