using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// One persistent store listener: the first instance survives scene loads and later copies destroy
/// themselves.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	private static Purchaser instance;

	public static Purchaser Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// Static, so the controller outlives this object; Start builds a new configuration only while
	/// it is null.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	private List<string> listProduct;

	private PurchaseListener m_listener;
	private ConfigurationBuilder m_Builder;

	public static bool isCreate = false;

	private void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void LoadProduct()
	{
		List<ProductConfig> list = UIConfig.Instance.GetIAPConfig().GetListProduct();
		for (int i = 0; i < list.Count; i++)
		{
			AddProduct(list[i].nameProduct, list[i].type);
		}

		InitializePurchase();
	}

	/// <summary>
	/// Cached prices are cleared so the UI shows none until OnInitialized fills them from the
	/// store.
	/// </summary>
	private void Start()
	{
		List<ProductConfig> productConfigs = UIConfig.Instance.GetIAPConfig().GetListProduct();
		for (int i = 0; i < productConfigs.Count; i++)
		{
			ProductConfig productConfig = productConfigs[i];
			productConfig.priceString = string.Empty;
		}

		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			InitializaBuilder();
			listProduct = new List<string>();
		}

		Debug.Log("Init purchase success");

		// Products are registered and initialisation started only while the list is empty.
		if (Instance.listProduct.Count == 0)
		{
			LoadProduct();
		}
	}

	private void InitializaBuilder()
	{
		m_Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
	}

	/// <summary>
	/// Only recreates the builder; no products are added and initialisation is not started.
	/// </summary>
	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}
		m_Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// The outcome arrives later, in ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	// --- IStoreListener

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
		// The listener is optional and must be set before initialisation finishes to hear this.
		if (m_listener != null)
			m_listener.onInitPerchaseSuccess.Invoke();

		// Copies the localized price and availability onto matching configs; store products with
		// no config entry are ignored.
		for (int i = 0; i < m_StoreController.products.all.Length; i++)
		{
			Product product = m_StoreController.products.all[i];
			List<ProductConfig> list = UIConfig.Instance.GetIAPConfig().GetListProduct();
			for (int j = 0; j < list.Count; j++)
			{
				ProductConfig productConfig = list[j];
				if (productConfig.nameProduct.Equals(product.definition.id))
				{
					string localizedPrice = product.metadata.localizedPriceString;

					productConfig.priceString = product.metadata.localizedPriceString;

					productConfig.availableToPurchase = product.availableToPurchase;

					break;
				}
			}
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		if (m_listener != null)
			m_listener.onInitPurchaseFailed.Invoke();
	}

	/// <summary>
	/// The receipt is checked locally against the store tangles. Only a valid Google Play receipt
	/// notifies the listener, reports to AppsFlyer and counts and records the purchase. Complete is
	/// returned either way, so the store does not deliver this transaction again.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string receipt = e.purchasedProduct.receipt;
		Debug.Log("receipt: " + receipt);

		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
			AppleTangle.Data(), Application.identifier);
		try
		{
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate(e.purchasedProduct.receipt);

			//For informational purposes, we list the receipt(s)
			foreach (IPurchaseReceipt productReceipt in result)
			{
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);

				GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
				// The raw receipt must also mention GooglePlay; other receipts pass through here
				// without a reward.
				if (null != google && receipt.Contains("GooglePlay"))
				{
					m_listener.onPurchaseCompletedEvent.Invoke(e.purchasedProduct);

					string idProduct = e.purchasedProduct.definition.id;
					decimal priceLocal = e.purchasedProduct.metadata.localizedPrice;
					string isoCurrencyCode = e.purchasedProduct.metadata.isoCurrencyCode;
					string localizedDescription = e.purchasedProduct.metadata.localizedDescription;

					// Reports the configured USD price, not the local one.
					AppsflyerManager.Instance.TrackAppflyerPurchase(idProduct, GetPriceProductUSD(idProduct), "USD");

					GameData.Instance.dataKeeper.CountPurchasedIAP();
					ProductConfig prodConfig = UIConfig.Instance.GetIAPConfig().GetProductConfig(idProduct);
					GameData.Instance.dataKeeper.Purchase(idProduct, 0, prodConfig.price, prodConfig.sumDayExceed);
					GameData.Instance.dataKeeper.PurchaseDailyGiftPack(idProduct, prodConfig.sumDayExceed);
				}
			}
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
		}
		return PurchaseProcessingResult.Complete;
	}

	private void VerifyIapReceiptPlayStore(string receipt, Product product, string token)
	{
		string url = "https://www.googleapis.com/androidpublisher/v2/applications/" + Application.identifier + "/purchases/products/" + product.definition.id + "/tokens/" + token;
		StartCoroutine(SendRequestVerifyPlayStore(url, product, token));
	}

	IEnumerator SendRequestVerifyPlayStore(string url, Product product, string token)
	{
		UnityWebRequest www = UnityWebRequest.Get(url);
		www.SetRequestHeader("Authorization", "Bearer " + token);
		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
			//Một số lỗi như : Package name tham số phải đúng
			Debug.Log(www.error);
			string data = www.downloadHandler.text;
		}
		else
		{
			string data = www.downloadHandler.text;

		}
	}

	/// <summary>
	/// Wraps the receipt in the JSON body that verifyReceipt expects and posts it to the production
	/// endpoint.
	/// </summary>
	private void VerifyIapReceiptAppStore(string receipt, Product product)
	{
		receipt = "{\"receipt-data\" : \"" + receipt + "\"}";

		string urlSandBox = "https://sandbox.iTunes.Apple.com/verifyReceipt";
		string url = "https://buy.itunes.apple.com/verifyReceipt";
		StartCoroutine(SendRequestVerifyAppStore(url, receipt, product));
	}

	IEnumerator SendRequestVerifyAppStore(string url, string receipData, Product product)
	{
		UnityWebRequest www = UnityWebRequest.Post(url, receipData);
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
			//Một số lỗi như : Package name tham số phải đúng
			Debug.Log(www.error);
		}
		else
		{
			// Defaults to a non-zero status, so a response without "status" counts as not
			// verified.
			int status = 21002; // không thể chạy được service
			string data = www.downloadHandler.text;
			//định dạng data json
			JSONNode dataJS = JSON.Parse(data);
			if (!dataJS["status"].IsNull)
			{
				//0 nghĩa là thành công , có thể bằng lỗi
				status = int.Parse(dataJS["status"].Value + string.Empty);
			}
			// Rewards only on status 0, and only when a listener is set.
			if (status == 0)
			{
				//Mua hàng đc xác nhận thành công
				if (m_listener != null)
				{
					m_listener.onPurchaseCompletedEvent.Invoke(product);

					string idProduct = product.definition.id;
					decimal priceLocal = product.metadata.localizedPrice;
					string isoCurrencyCode = product.metadata.isoCurrencyCode;
					string localizedDescription = product.metadata.localizedDescription;

					AppsflyerManager.Instance.TrackAppflyerPurchase(idProduct, GetPriceProductUSD(idProduct), "USD");

					GameData.Instance.dataKeeper.CountPurchasedIAP();
				}
			}
		}
	}

	/// <summary>
	/// Rounds the configured price: 0.99 gives 1 and 4.99 gives 5, since the +0.1 is added before
	/// truncation. Unknown products report 1.
	/// </summary>
	private int GetPriceProductUSD(string productId)
	{
		List<ProductConfig> list = UIConfig.Instance.GetIAPConfig().GetListProduct();
		for (int j = 0; j < list.Count; j++)
		{
			if (productId.Equals(list[j].nameProduct))
			{
				return (int)(list[j].price + 0.1f);
			}
		}

		return 1;
	}

	/// <summary>
	/// Forwards the failure only for ids registered through AddProduct.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		foreach (string str in listProduct)
		{
			if (string.Equals(product.definition.id, str, StringComparison.Ordinal))
			{
				if (m_listener != null)
					m_listener.onPurchaseFailedEvent.Invoke(product, failureReason);
			}
		}
	}

	public void SetPurchaseListener(PurchaseListener pListener)
	{
		m_listener = pListener;
	}

	/// <summary>
	/// Only Consumable and NonConsumable are registered; other product types are ignored.
	/// </summary>
	public void AddProduct(string ProductId, ProductType productType)
	{
		switch (productType)
		{
			case ProductType.Consumable:
				m_Builder.AddProduct(ProductId, ProductType.Consumable);
				listProduct.Add(ProductId);
				break;
			case ProductType.NonConsumable:
				m_Builder.AddProduct(ProductId, ProductType.Consumable);
				listProduct.Add(ProductId);
				break;
		}
	}

	/// <summary>
	/// Products must already be added to m_Builder; the result arrives in OnInitialized or
	/// OnInitializeFailed.
	/// </summary>
	public void InitializePurchase()
	{
		UnityPurchasing.Initialize(this, m_Builder);
	}
}

/// <summary>
/// Bundles optional callbacks; null ones are simply not attached.
/// </summary>
public class PurchaseListener
{
	public UnityEvent onInitPerchaseSuccess;
	public UnityEvent onInitPurchaseFailed;
	public OnPurchaseCompleteEvent onPurchaseCompletedEvent;
	public OnPurchaseFailedEvent onPurchaseFailedEvent;

	public PurchaseListener(UnityAction callBackInitPerchaseSuccess,
		UnityAction callBackInitPerchaseFailed,
		UnityAction<Product> callBackPurchaseSuccess,
		UnityAction<Product, PurchaseFailureReason> callBackPurchaseFailed)
	{
		onInitPerchaseSuccess = new UnityEvent();
		onInitPurchaseFailed = new UnityEvent();
		onPurchaseCompletedEvent = new OnPurchaseCompleteEvent();
		onPurchaseFailedEvent = new OnPurchaseFailedEvent();

		if (callBackInitPerchaseSuccess != null)
		{
			onInitPerchaseSuccess.AddListener(callBackInitPerchaseSuccess);
		}

		if (callBackInitPerchaseFailed != null)
		{
			onInitPurchaseFailed.AddListener(callBackInitPerchaseFailed);
		}

		if (callBackPurchaseSuccess != null)
		{
			onPurchaseCompletedEvent.AddListener(callBackPurchaseSuccess);
		}

		if (callBackPurchaseFailed != null)
		{
			onPurchaseFailedEvent.AddListener(callBackPurchaseFailed);
		}
	}
};

public class OnPurchaseCompleteEvent : UnityEvent<Product>
{ }

public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
{ }
