/// <summary>
/// One power card (chip) of the catalogue: grade 3 is A, 2 is B, 1 is C.
/// </summary>
public class CardData
{
	public string id;
	public int grade;
	public bool active;
}
