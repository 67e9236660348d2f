// Stand-in for Unity IAP (namespace UnityEngine.Purchasing). A billing service with no store
// behind it: initialising answers at once with the products the builder was given (no store
// listing, so no titles, descriptions or prices), and every purchase is answered unpaid
// (PaymentDeclined). Only a test setting PurchasingStandIn.payNextPurchase makes one purchase paid.

using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription,
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		Unknown,
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown,
	}

	/// <summary>
	/// Test hooks. Only a test's own code sets these; all return to the defaults on
	/// EngineLoop.onReset.
	/// </summary>
	public static class PurchasingStandIn
	{
		/// <summary>
		/// When set, Initialize answers OnInitializeFailed with this reason.
		/// </summary>
		public static InitializationFailureReason? initializeFailure = null;

		/// <summary>
		/// When set, the next InitiatePurchase is paid (ProcessPurchase is called) and the flag is
		/// cleared. Any InitiatePurchase clears it, paid or not.
		/// </summary>
		public static bool payNextPurchase = false;

		/// <summary>
		/// When set, RestoreTransactions calls back false.
		/// </summary>
		public static bool restoreFails = false;

		static PurchasingStandIn()
		{
			EngineLoop.onReset += Reset;
		}

		public static void Reset()
		{
			initializeFailure = null;
			payNextPurchase = false;
			restoreFails = false;
		}
	}

	// ----- Store names -----

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class WinRT
	{
		public const string Name = "WinRT";
	}

	// ----- Configuration -----

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_Instance;

		/// <summary>
		/// The stand-in plays the Google Play store: product ids given for GooglePlay.Name are the
		/// store-specific ids.
		/// </summary>
		public string storeName { get { return GooglePlay.Name; } }

		public static StandardPurchasingModule Instance()
		{
			if (s_Instance == null)
			{
				s_Instance = new StandardPurchasingModule();
			}
			return s_Instance;
		}
	}

	public interface IStoreConfiguration
	{
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	/// <summary>
	/// Store ids of one product: store name to the id the product has in that store.
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private Dictionary<string, string> m_StoreIds = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				m_StoreIds[store] = id;
			}
		}

		public bool TryGetId(string store, out string id)
		{
			return m_StoreIds.TryGetValue(store, out id);
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return m_StoreIds.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class ConfigurationBuilder
	{
		private class Configuration : IGooglePlayConfiguration
		{
			public string publicKey;

			public void SetPublicKey(string key)
			{
				publicKey = key;
			}
		}

		private StandardPurchasingModule m_Module;
		private Configuration m_Configuration = new Configuration();
		private List<ProductDefinition> m_Products = new List<ProductDefinition>();

		public IEnumerable<ProductDefinition> products { get { return m_Products; } }

		private ConfigurationBuilder(IPurchasingModule module)
		{
			m_Module = module as StandardPurchasingModule;
			if (m_Module == null)
			{
				m_Module = StandardPurchasingModule.Instance();
			}
		}

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder(module);
		}

		/// <summary>
		/// The store settings object of type T (the stand-in has Google Play's only).
		/// </summary>
		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(IStoreConfiguration)m_Configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeSpecificId;
			if (storeIDs == null || !storeIDs.TryGetId(m_Module.storeName, out storeSpecificId))
			{
				storeSpecificId = id;
			}
			m_Products.RemoveAll(p => p.id == id);
			m_Products.Add(new ProductDefinition(id, storeSpecificId, type));
			return this;
		}
	}

	// ----- Products -----

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public ProductDefinition(string id, ProductType type) : this(id, id, type)
		{
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string localizedTitle { get; private set; }
		public string localizedDescription { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal price)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			localizedPrice = price;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }

		/// <summary>
		/// Null until the product has been bought (through PurchasingStandIn.payNextPurchase).
		/// </summary>
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.availableToPurchase = availableToPurchase;
		}
	}

	public class ProductCollection
	{
		private Product[] m_Products;

		public Product[] all { get { return m_Products; } }

		public ProductCollection(Product[] products)
		{
			m_Products = products;
		}

		/// <summary>
		/// The product with this id or store-specific id, or null.
		/// </summary>
		public Product WithID(string id)
		{
			foreach (Product product in m_Products)
			{
				if (product.definition.id == id)
				{
					return product;
				}
			}
			foreach (Product product in m_Products)
			{
				if (product.definition.storeSpecificId == id)
				{
					return product;
				}
			}
			return null;
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	// ----- Listener, controller and extensions -----

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Answers the listener at once: OnInitialized with the builder's products, or
		/// OnInitializeFailed when there are none or a test set PurchasingStandIn.initializeFailure.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (PurchasingStandIn.initializeFailure.HasValue)
			{
				listener.OnInitializeFailed(PurchasingStandIn.initializeFailure.Value);
				return;
			}

			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.products)
			{
				// No store listing: nothing to show for title, description or price.
				ProductMetadata metadata = new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m);
				products.Add(new Product(definition, metadata, true));
			}
			if (products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}

			StoreController controller = new StoreController(listener, new ProductCollection(products.ToArray()));
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private IStoreListener m_Listener;
			private ProductCollection m_Products;

			public ProductCollection products { get { return m_Products; } }

			public StoreController(IStoreListener listener, ProductCollection products)
			{
				m_Listener = listener;
				m_Products = products;
			}

			public void InitiatePurchase(string productId)
			{
				bool pay = PurchasingStandIn.payNextPurchase;
				PurchasingStandIn.payNextPurchase = false;

				Product product = m_Products.WithID(productId);
				if (product == null)
				{
					Product unknown = new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata(string.Empty, string.Empty, string.Empty, string.Empty, 0m), false);
					m_Listener.OnPurchaseFailed(unknown, PurchaseFailureReason.ProductUnavailable);
				}
				else if (pay)
				{
					product.transactionID = Guid.NewGuid().ToString("N");
					product.receipt = "{\"Store\":\"" + StandardPurchasingModule.Instance().storeName + "\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
					Debug.Log("stand-in: purchase paid: " + product.definition.id);
					m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					Debug.Log("stand-in: purchase not paid: " + product.definition.id);
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				if (this is T)
				{
					return (T)(IStoreExtension)this;
				}
				return default(T);
			}

			/// <summary>
			/// Nothing was ever bought in a store, so there is nothing to restore.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				if (callback != null)
				{
					callback(!PurchasingStandIn.restoreFails);
				}
			}
		}
	}
}
