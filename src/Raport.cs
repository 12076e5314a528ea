/// <summary>
/// A sent report's NPC, chosen apartment index, directive number, date and evidence; right is not
/// set here but by ReportChecker's judgement.
/// </summary>
public class Raport
{
	public Npc npc;
	public string department;
	public int apartment;
	public int directive;
	public string date;
	public DossierItem[] items;
	public bool right;

	public Raport(Npc npc, string department, int apartment, int directive, string date, DossierItem[] items)
	{
		this.npc = npc;
		this.department = department;
		this.apartment = apartment;
		this.directive = directive;
		this.date = date;
		this.items = items;
	}
}
