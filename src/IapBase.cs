using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The purchase flow through Unity Purchasing. Start registers every eProductID with the store,
/// all as non-consumables (VIP and the level-cap upgrades are bought once). A bought product is
/// handed to the hook of its product type; the subclass decides what it grants and shows or
/// hides the wait panel.
/// </summary>
public abstract class IapBase : MonoBehaviour, IStoreListener {

	private IStoreController storeController;

	protected abstract void SuccessSubscription (string pid);
	protected abstract void SuccessNONConsumable (string pid);
	protected abstract void SuccessCONSUMABLE (string pid);
	protected abstract void WaitShow ();
	protected abstract void WaitHide ();

	private void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		foreach (string pid in Enum.GetNames (typeof(eProductID))) {
			builder.AddProduct (pid, ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize (this, builder);
	}

	/// <summary>
	/// Shows the wait panel and asks the store for the product; the store answers through
	/// ProcessPurchase or OnPurchaseFailed, which both hide the panel again.
	/// </summary>
	public void BuyProductID (string pid) {
		WaitShow ();
		if (storeController == null) {
			Debug.Log ("IAP    BuyProductID " + pid + " failed: store not initialized");
			WaitHide ();
			return;
		}
		Debug.Log ("IAP    BuyProductID " + pid);
		storeController.InitiatePurchase (pid);
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		Debug.Log ("IAP    OnInitialized");
		storeController = controller;
	}

	/// <summary>
	/// Routes the bought product by its type, then hides the wait panel.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		string pid = args.purchasedProduct.definition.id;
		switch (args.purchasedProduct.definition.type) {
		case ProductType.Subscription:
			SuccessSubscription (pid);
			break;
		case ProductType.NonConsumable:
			SuccessNONConsumable (pid);
			break;
		case ProductType.Consumable:
			SuccessCONSUMABLE (pid);
			break;
		}
		WaitHide ();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		Debug.Log ("IAP    OnPurchaseFailed " + product.definition.id + ": " + failureReason);
		WaitHide ();
	}
}
