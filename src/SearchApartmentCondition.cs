/// <summary>
/// Counts one match each time args[0] is its Apartment.
/// </summary>
public class SearchApartmentCondition : QuestCondition
{
	public Apartment Apartment;

	public override int Check(object[] args)
	{
		return (Apartment)args[0] == Apartment ? -1 : 0;
	}
}
