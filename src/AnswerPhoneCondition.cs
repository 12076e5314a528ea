/// <summary>
/// A quest condition whose Check returns -1 whatever arguments it gets.
/// </summary>
public class AnswerPhoneCondition : QuestCondition
{
	public override int Check(object[] args)
	{
		return -1;
	}
}
