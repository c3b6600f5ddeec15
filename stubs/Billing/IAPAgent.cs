// Stand-in for the billing plug-in: lists the products of Resources/IAPCatalogue; every purchase answers unpaid, nothing is owned.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public enum IAPCode
{
	OK,
	ITEM_ALREADY_PURCHASED,
	DEVELOPER_PAYLOAD_NOTMACH,
	IAP_NOT_ENABLE,
	INITIALIZATION_INCOMPLETE,
	INTERNET_CONNECTION,
	PRODUCTS_ALREDY_LOADED,
	PRODUCTS_NOTYET_LOADED
}

public static class IAPSetting
{
	public static bool isLogging;
}

public class IAPProduct
{
	public string m_id;
	public string m_formattedPrice;
	public string m_currencyCode;
	public double m_currencyAmount;
}

public class IAPVerifiedProduct
{
	public string productId;
	public string transactionId;
}

public class IAPAgent
{
	// Set only by a test's own call: purchases then answer paid.
	public static bool AnswerPaidForTests;

	private static IAPAgent m_instance;

	public static IAPAgent Instance {
		get {
			if (m_instance == null)
				m_instance = new IAPAgent();
			return m_instance;
		}
	}

	public bool isShopInit { get; private set; }
	public bool isShopLoaded { get; private set; }

	public void init(Action<IAPCode, string> _callback) {
		isShopInit = true;
		if (_callback != null)
			_callback(IAPCode.OK, string.Empty);
	}

	// IAPCatalogue: [{"id": "...", "price": "$0.99", "currency": "USD", "amount": 0.99}, ...]
	public void requestIAPProduct(Action<IAPCode, string, List<IAPProduct>, List<IAPVerifiedProduct>> _callback) {
		if (!isShopInit) {
			_callback(IAPCode.INITIALIZATION_INCOMPLETE, "Billing not initialised.", null, null);
			return;
		}
		List<IAPProduct> _products = new List<IAPProduct>();
		TextAsset _catalogue = Resources.Load("IAPCatalogue") as TextAsset;
		if (_catalogue != null) {
			foreach (JObject _item in JArray.Parse(_catalogue.text)) {
				_products.Add(new IAPProduct {
					m_id = (string)_item["id"],
					m_formattedPrice = (string)_item["price"],
					m_currencyCode = (string)_item["currency"],
					m_currencyAmount = (double?)_item["amount"] ?? 0
				});
			}
		}
		isShopLoaded = true;
		_callback(IAPCode.OK, string.Empty, _products, new List<IAPVerifiedProduct>());
	}

	public void purchaseItem(string _productId, Action<IAPCode, string, IAPVerifiedProduct> _callback) {
		if (AnswerPaidForTests) {
			Debug.Log("[Billing] " + _productId + " paid (test)");
			_callback(IAPCode.OK, string.Empty, new IAPVerifiedProduct { productId = _productId, transactionId = "TEST." + Guid.NewGuid().ToString("N") });
			return;
		}
		Debug.Log("[Billing] " + _productId + " not paid: billing is not available");
		_callback(IAPCode.IAP_NOT_ENABLE, "Billing is not available.", null);
	}

	public void restorePurchases(Action<IAPCode, string, List<IAPVerifiedProduct>> _callback) {
		_callback(IAPCode.OK, string.Empty, new List<IAPVerifiedProduct>());
	}

	public void confirmPurchase(string _productId) {
		Debug.Log("[Billing] " + _productId + " confirmed");
	}

	public void setUserId(string _userId) {
	}

	public void clearUserId() {
	}
}
