// Kills of one fish kind and the collection stars claimed for it.
public class FishCollection
{
	public int Kill;
	public int Star;
}
