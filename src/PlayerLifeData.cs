// Lives ("PLSD"): the cap, the lives left and the refill timer start (DateTime.ToBinary as text).
public class PlayerLifeData
{
	public int MaxNumberOfLife;
	public int NumberOfLife;
	public string LastTimerRecord;
}
