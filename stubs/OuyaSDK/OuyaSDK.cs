// Stands in for the Ouya console SDK (its static class OuyaSDK), which no registry serves. Only the
// members 005_OuyaSDKLitJson calls, written from those callers: a plain device and its store. Game
// data is kept per key for the run; each request is answered at once to the listener registered for
// it. Nothing is paid: the receipt list is empty and a purchase fails, unless a test's own call
// (MarkPaid) has marked the product paid.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public static class OuyaSDK
{
	public interface IFetchGamerInfoListener
	{
		void OuyaFetchGamerInfoOnSuccess(string uuid, string username);
		void OuyaFetchGamerInfoOnFailure(int errorCode, string errorMessage);
		void OuyaFetchGamerInfoOnCancel();
	}

	public interface IGetProductsListener
	{
		void OuyaGetProductsOnSuccess(List<Product> products);
		void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
		void OuyaGetProductsOnCancel();
	}

	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel();
	}

	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
		void OuyaGetReceiptsOnCancel();
	}

	public interface IPauseListener
	{
		void OuyaOnPause();
	}

	[Serializable]
	public class Purchasable
	{
		public string productId;
	}

	[Serializable]
	public class Product
	{
		public string identifier;
	}

	[Serializable]
	public class Receipt
	{
		public string identifier;
		public string uuid;
	}

	/// <summary>The error code a refused purchase answers with.</summary>
	public const int NotPaid = 1;

	static readonly object Sync = new object();
	static readonly Dictionary<string, string> GameData = new Dictionary<string, string>();
	static readonly List<Receipt> Receipts = new List<Receipt>();
	static IFetchGamerInfoListener GamerInfoListener;
	static IGetProductsListener ProductsListener;
	static IGetReceiptsListener ReceiptsListener;
	static IPurchaseListener PurchaseListener;
	static IPauseListener PauseListener;

	/// <summary>Whether the system cursor is shown, as last set by showCursor.</summary>
	public static bool CursorShown { get; private set; } = true;

	public static void registerFetchGamerInfoListener(IFetchGamerInfoListener listener) { GamerInfoListener = listener; }
	public static void registerGetProductsListener(IGetProductsListener listener) { ProductsListener = listener; }
	public static void registerGetReceiptsListener(IGetReceiptsListener listener) { ReceiptsListener = listener; }
	public static void registerPurchaseListener(IPurchaseListener listener) { PurchaseListener = listener; }
	public static void registerPauseListener(IPauseListener listener) { PauseListener = listener; }

	/// <summary>The store is ready as soon as the device is.</summary>
	public static bool isIAPInitComplete() { return true; }

	public static void showCursor(bool show) { CursorShown = show; }

	/// <summary>Null for a key never put.</summary>
	public static string getGameData(string key)
	{
		lock (Sync)
		{
			string value;
			return GameData.TryGetValue(key, out value) ? value : null;
		}
	}

	public static void putGameData(string key, string value)
	{
		lock (Sync) GameData[key] = value;
	}

	/// <summary>
	/// The gamer signed in on this device is the machine's user; the uuid is made from the machine
	/// and user names, so it stays the same between runs.
	/// </summary>
	public static void fetchGamerInfo()
	{
		string username = Environment.UserName;
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + username));
		GamerInfoListener.OuyaFetchGamerInfoOnSuccess(new Guid(hash).ToString(), username);
	}

	/// <summary>Answers one product for each id asked, in the order asked.</summary>
	public static void requestProductList(List<Purchasable> purchasables)
	{
		var products = new List<Product>();
		foreach (Purchasable purchasable in purchasables)
			products.Add(new Product { identifier = purchasable.productId });
		ProductsListener.OuyaGetProductsOnSuccess(products);
	}

	/// <summary>Succeeds only for a product marked paid; any other purchase fails.</summary>
	public static void requestPurchase(Purchasable purchasable)
	{
		if (FindReceipt(purchasable.productId) == null)
			PurchaseListener.OuyaPurchaseOnFailure(NotPaid, "Purchase of " + purchasable.productId + " was not paid");
		else
			PurchaseListener.OuyaPurchaseOnSuccess(new Product { identifier = purchasable.productId });
	}

	/// <summary>Answers the receipts of the products marked paid: none unless a test marked one.</summary>
	public static void requestReceiptList()
	{
		List<Receipt> receipts;
		lock (Sync) receipts = new List<Receipt>(Receipts);
		ReceiptsListener.OuyaGetReceiptsOnSuccess(receipts);
	}

	/// <summary>
	/// For a test's own call only: marks the product paid, so its purchase succeeds and the receipt
	/// list holds a receipt for it. Returns that receipt.
	/// </summary>
	public static Receipt MarkPaid(string productId)
	{
		lock (Sync)
		{
			var receipt = new Receipt { identifier = productId, uuid = Guid.NewGuid().ToString() };
			Receipts.Add(receipt);
			return receipt;
		}
	}

	/// <summary>The device's pause button: tells the registered pause listener.</summary>
	public static void PressPause()
	{
		if (PauseListener != null) PauseListener.OuyaOnPause();
	}

	static Receipt FindReceipt(string productId)
	{
		lock (Sync) return Receipts.Find(r => r.identifier == productId);
	}
}
