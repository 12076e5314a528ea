/// <summary>
/// Adds the signed amount in args[2] when args[1] is Props.
/// </summary>
public class RepairPropsCondition : QuestCondition
{
	public SearchableProps Props;

	public override int Check(object[] args)
	{
		return (SearchableProps)args[1] == Props ? (int)args[2] : 0;
	}
}
