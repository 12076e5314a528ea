public class GameCursors : BehaviourSingleton<GameCursors>
{
	public enum Types
	{
		Default,
		Magnifier
	}

	// There is no hardware cursor here: the chosen cursor is kept for the inspector.
	public Types current { get; private set; }

	public void SetCursor(Types type)
	{
		current = type;
	}
}
