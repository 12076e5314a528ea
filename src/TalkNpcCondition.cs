/// <summary>
/// Counts one match when args[0] is its Npc and args[1] is its talk type.
/// </summary>
public class TalkNpcCondition : QuestCondition
{
	public enum TalkType
	{
		BeginDialog,
		EndDialog
	}

	public Npc Npc;
	public TalkType Type;

	public override int Check(object[] args)
	{
		return (Npc)args[0] == Npc && (TalkType)args[1] == Type ? -1 : 0;
	}
}
