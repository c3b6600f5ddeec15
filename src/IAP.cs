/// <summary>
/// A store product ShopSystem knows: its catalogue row and the price the store reported.
/// </summary>
public class IAP
{
	public string identifier;
	public ShopType shopType;
	public int index;
	public bool consumable;
	public string price;
	public string currencyCode;
	public double currencyAmount;

	public void onIAPSet(string _price, string _currencyCode, double _currencyAmount)
	{
		price = _price;
		currencyCode = _currencyCode;
		currencyAmount = _currencyAmount;
	}
}
