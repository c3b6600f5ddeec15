using static GlobalDefination;

// A reward or price: a currency (or card) type and an amount.
public class MissionRewardData
{
	public MissionRewardType type;
	public int amount;

	public MissionRewardData() {
	}

	public MissionRewardData(MissionRewardType _type, int _amount) {
		type = _type;
		amount = _amount;
	}
}
