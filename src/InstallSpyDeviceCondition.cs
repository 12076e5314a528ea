/// <summary>
/// A quest condition that returns args[2] when args[1] is this Apartment, otherwise 0.
/// </summary>
public class InstallSpyDeviceCondition : QuestCondition
{
	public Apartment Apartment;

	public override int Check(object[] args)
	{
		return (Apartment)args[1] == Apartment ? (int)args[2] : 0;
	}
}
