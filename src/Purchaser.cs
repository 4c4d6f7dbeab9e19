/*
 * Connects the game to Unity Purchasing. Start registers the instance and, if no store controller
 * exists yet, declares five products and starts initialization. The OnInitialized callback then
 * stores the controller and the extension provider. Buy calls keep one result callback and start a
 * purchase, and the store later answers through ProcessPurchase or OnPurchaseFailed, which grant
 * the item and report to analytics. During early launches, a timed window marks no_ads as
 * restorable, so a restore replayed in that window is granted without being tracked as a new
 * purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so a later instance skips initialization when a controller already exists.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	public static string lives_unlim_24 = "lives_unlim_24";
	public static string carrot005 = "carrot005";
	public static string carrot025 = "carrot025";
	public static string carrot050 = "carrot050";

	private static Purchaser _instance = null;
	/// <summary>
	/// Only no_ads, the one non-consumable, can come back through a restore; its flag is true only
	/// during the restore window.
	/// </summary>
	private Dictionary<PurchaseItem, bool> m_possibleRestores = new Dictionary<PurchaseItem, bool>
	{
		{ PurchaseItem.no_ads, false },
	};

	/// <summary>
	/// One field serves all buy calls. A second purchase started before the first answers replaces
	/// the callback, and the callback stays set after it fires.
	/// </summary>
	private System.Action<bool> onPurchaseCallback = null;

	public static Purchaser Instance
	{
		get
		{
			return _instance;
		}
	}

	void Start ()
	{
		_instance = this;

		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public void ChangeRestorePurchasesStatus(bool isShouldbeRestore)
	{
		// Keys are copied first because assigning values while enumerating the dictionary itself
		// would throw.
		var purchaseKeys = new List<PurchaseItem>(m_possibleRestores.Keys);
		foreach(var purchase in purchaseKeys)
		{
			m_possibleRestores[purchase] = isShouldbeRestore;
		}
	}

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		// Runs alongside initialization, so the window opens before the store can replay any
		// transactions.
		StartCoroutine(RestorePreparationCoroutine());

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		builder.AddProduct(PurchaseItem.lives_unlim_24.ToString(), ProductType.Consumable);
		builder.AddProduct(PurchaseItem.carrot005.ToString(), ProductType.Consumable);
		builder.AddProduct(PurchaseItem.carrot025.ToString(), ProductType.Consumable);
		builder.AddProduct(PurchaseItem.carrot050.ToString(), ProductType.Consumable);
		builder.AddProduct(PurchaseItem.no_ads.ToString(), ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	IEnumerator RestorePreparationCoroutine()
	{
		//Restore will be done only first time when user launches game
		if (GameData.Get().launches <= 2)
		{
			// With launches at most 2, no_ads is marked restorable for the wait in
			// GlobalActions._wait1min and then unmarked.
			ChangeRestorePurchasesStatus(true);
			yield return GlobalActions._wait1min;
			ChangeRestorePurchasesStatus(false);
		}
	}

	private bool IsInitialized()
	{
		// Both values come from OnInitialized together, so either being null means initialization
		// has not yet succeeded.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyProduct(string productID, System.Action<bool> onPurchaseCallback = null)
	{
		this.onPurchaseCallback = onPurchaseCallback;
		BuyProductID(productID);
	}

	public void BuyProduct(PurchaseItem product, System.Action<bool> onPurchaseCallback = null)
	{
		this.onPurchaseCallback = onPurchaseCallback;
		BuyProductID(product.ToString());
	}

	private void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				// Failure is reported at once through the callback, without waiting for any store
				// event.
				if (onPurchaseCallback != null)
				{
					onPurchaseCallback(false);
				}
			}
		}
		else
		{
			Debug.Log ("BuyProductID FAIL. Not initialized.");
			if (onPurchaseCallback != null)
			{
				onPurchaseCallback(false);
			}
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// A manual restore runs only on iPhone and macOS players; other platforms only log.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log ("RestorePurchases started ...");
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

        rg.GameAnalytics.Instance.TrackEvent("iapInitSuccess");
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		rg.GameAnalytics.Instance.TrackEvent("iapInitFail", new Dictionary<string, object> { { "error", error.ToString() } });
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool isSuccess = false;
		PurchaseItem item = PurchaseItem.unknown;
		// Compares the store id with the enum name using an ordinal comparison; for example,
		// carrot025 grants 25 carrots.
		if (String.Equals(args.purchasedProduct.definition.id, PurchaseItem.lives_unlim_24.ToString() , StringComparison.Ordinal))
		{
			//infinite lives
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			GameData.Get().PlayerLives.ResetUnlimitedLivesTimer();
			item = PurchaseItem.lives_unlim_24;
            isSuccess = true;
		}
		else if (String.Equals(args.purchasedProduct.definition.id, PurchaseItem.carrot005.ToString() , StringComparison.Ordinal))
		{
			//5 carrots
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			GameData.Get().ReceiveCarrots(5);
            item = PurchaseItem.carrot005;
            isSuccess = true;
		}
        else if (String.Equals(args.purchasedProduct.definition.id, PurchaseItem.carrot025.ToString(), StringComparison.Ordinal))
        {
            //25 carrots
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameData.Get().ReceiveCarrots(25);
            item = PurchaseItem.carrot025;
            isSuccess = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PurchaseItem.carrot050.ToString(), StringComparison.Ordinal))
        {
            //50 carrots
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameData.Get().ReceiveCarrots(50);
            item = PurchaseItem.carrot050;
            isSuccess = true;
        }
		else if (String.Equals(args.purchasedProduct.definition.id, PurchaseItem.no_ads.ToString() , StringComparison.Ordinal))
		{
			//remove ads
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// Saved at once, since the no-ads flag is a lasting entitlement rather than a
			// consumable.
			GameData.Get().isNoAds = true; 
			GameData.Get().Save();
            item = PurchaseItem.no_ads;
            isSuccess = true;
		}
#region Unrecognized
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            isSuccess = false;
        }
        #endregion

		// The callback fires before analytics, and it also fires with false for unrecognized
		// products.
		if (onPurchaseCallback != null)
		{
			onPurchaseCallback(isSuccess);
		}

		bool isRestored = false;
		// Reading the flag also clears it, so only the first no_ads transaction in the window
		// counts as restored. Consumables are always tracked.
		if (item == PurchaseItem.no_ads)
		{
			isRestored = m_possibleRestores[item];
			m_possibleRestores[item] = false;
		}

		if (!isRestored)
		{
			rg.GameAnalytics.Instance.TrackPurchase(args.purchasedProduct);
		}

        // Complete is returned even for unrecognized products, so the store treats every
        // transaction as finished.
        return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

		if (onPurchaseCallback != null)
		{
			onPurchaseCallback(false);
		}

		rg.GameAnalytics.Instance.TrackPurchaseFail(product, failureReason);
	}

	public string GetLocalizedPrice(string productId)
	{
		// Before initialization, or for an unknown id, the result is "N/A", which LocalizePrice
		// keeps waiting past.
		Product product = IsInitialized() ? m_StoreController.products.WithID(productId) : null;
		string price = "N/A";
		if (product != null)
		{
			price = product.metadata.localizedPriceString;
		}
		return price;
	}
}
