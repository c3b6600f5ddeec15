// Limited-time offer state (ShopSystem): one flag per level tier already offered, the running offer and its timer text.
public class LimitedOfferData
{
	public bool time1;
	public bool time2;
	public bool time3;
	public bool time4;
	public bool offer;
	public string timer;
}
