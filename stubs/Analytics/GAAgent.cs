// Stand-in for the analytics plug-in: prints each event.
using UnityEngine;

public class GAAgent
{
	private static GAAgent m_instance;

	public static GAAgent Instance {
		get {
			if (m_instance == null)
				m_instance = new GAAgent();
			return m_instance;
		}
	}

	public void setScreenName(string _screen) {
		Debug.Log("[Analytics] screen " + _screen);
	}

	public void sendEvent(string _category, string _action, string _label, long _value = 0) {
		Debug.Log("[Analytics] event " + _category + " / " + _action + " / " + _label + " / " + _value);
	}

	public void sendEcommerceEvent(string _transactionId, string _product, string _sku, string _category, string _currencyCode, double _price, double _tax, double _shipping, double _revenue) {
		Debug.Log("[Analytics] sale " + _transactionId + ": " + _product + " (" + _sku + ", " + _category + ") " + _price + " " + _currencyCode + ", revenue " + _revenue);
	}
}
