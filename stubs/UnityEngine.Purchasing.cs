// Stand-in for Unity IAP (UnityEngine.Purchasing): the store types the game's listener is written
// against. No store runs here: nothing pays, and a purchase asked of this controller fails.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public class ProductMetadata
	{
		public string localizedPriceString = "";
		public decimal localizedPrice;
	}

	public class Product
	{
		public string id;
		public ProductMetadata metadata = new ProductMetadata();
	}

	public class ProductCollection
	{
		public Product WithID(string id) => null;
	}

	public class PurchaseEventArgs { }

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}
}
