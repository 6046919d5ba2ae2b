// Stand-in for Unity IAP (UnityEngine.Purchasing), with only the members the game calls. No store is reached:
// Initialize reports success at once, and every purchase is answered at once as unpaid
// (PurchaseFailureReason.PaymentDeclined), except the next purchase of a product a test marked paid with
// StoreStandIn.SetPaidForTest, which goes to ProcessPurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	/// <summary>How a product is sold.</summary>
	public enum ProductType {
		Consumable,
		NonConsumable,
		Subscription
	}

	/// <summary>What the listener answers to a purchase.</summary>
	public enum PurchaseProcessingResult {
		Complete
	}

	/// <summary>Why a purchase failed.</summary>
	public enum PurchaseFailureReason {
		PaymentDeclined
	}

	/// <summary>A store module given to the configuration.</summary>
	public interface IPurchasingModule {
	}

	/// <summary>The module for the platform's own store.</summary>
	public class StandardPurchasingModule : IPurchasingModule {
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() {
			return instance;
		}
	}

	/// <summary>The products to register with the store.</summary>
	public class ConfigurationBuilder {
		internal readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products[id] = type;
			return this;
		}
	}

	/// <summary>A product's id and type.</summary>
	public class ProductDefinition {
		public string id { get; }
		public ProductType type { get; }

		internal ProductDefinition(string id, ProductType type) {
			this.id = id;
			this.type = type;
		}
	}

	/// <summary>A product of the store.</summary>
	public class Product {
		public ProductDefinition definition { get; }

		internal Product(ProductDefinition definition) {
			this.definition = definition;
		}
	}

	/// <summary>The product a purchase bought.</summary>
	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }

		internal PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	/// <summary>Gets the store's answers.</summary>
	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	/// <summary>Starts purchases.</summary>
	public interface IStoreController {
		void InitiatePurchase(string productId);
	}

	/// <summary>The store-specific extensions (none in the stand-in).</summary>
	public interface IExtensionProvider {
	}

	/// <summary>Unity Purchasing.</summary>
	public static class UnityPurchasing {
		/// <summary>Reports the store initialized at once, with the configured products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			StandInStore store = new StandInStore(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>The stand-in's own switch for tests (not a Unity IAP API).</summary>
	public static class StoreStandIn {
		internal static readonly HashSet<string> paid = new HashSet<string>();

		/// <summary>The next purchase of this product is paid (only a test calls this).</summary>
		public static void SetPaidForTest(string productId) {
			paid.Add(productId);
		}
	}

	/// <summary>The store: every purchase is declined, except one a test paid for.</summary>
	class StandInStore : IStoreController, IExtensionProvider {
		readonly IStoreListener listener;
		readonly Dictionary<string, ProductType> products;

		internal StandInStore(IStoreListener listener, Dictionary<string, ProductType> products) {
			this.listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(string productId) {
			Product product = new Product(new ProductDefinition(productId, products[productId]));
			if (StoreStandIn.paid.Remove(productId)) {
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			} else {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}
	}
}
