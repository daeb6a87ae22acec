// Stands in for the Ouya console SDK (its static class OuyaSDK), which no registry serves. Only the
// members Chess2.Game calls, written from those callers: a plain device and its store. Game
// data is kept per key for the run; each request is answered at once to the listener registered for
// it. Nothing is paid: the receipt list is empty and a purchase fails.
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
	static IFetchGamerInfoListener GamerInfoListener;
	static IGetProductsListener ProductsListener;
	static IGetReceiptsListener ReceiptsListener;
	static IPurchaseListener PurchaseListener;

	/// <summary>Whether the system cursor is shown, as last set by showCursor.</summary>
	public static bool CursorShown { get; private set; } = true;

	public static void registerFetchGamerInfoListener(IFetchGamerInfoListener listener) { GamerInfoListener = listener; }
	public static void registerGetProductsListener(IGetProductsListener listener) { ProductsListener = listener; }
	public static void registerGetReceiptsListener(IGetReceiptsListener listener) { ReceiptsListener = listener; }
	public static void registerPurchaseListener(IPurchaseListener listener) { PurchaseListener = listener; }
	/// <summary>Nothing presses pause here: the listener is never told.</summary>
	public static void registerPauseListener(IPauseListener listener) { }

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

	/// <summary>Nothing is paid: every purchase fails.</summary>
	public static void requestPurchase(Purchasable purchasable)
	{
		PurchaseListener.OuyaPurchaseOnFailure(NotPaid, "Purchase of " + purchasable.productId + " was not paid");
	}

	/// <summary>Answers an empty receipt list, since nothing is paid.</summary>
	public static void requestReceiptList()
	{
		ReceiptsListener.OuyaGetReceiptsOnSuccess(new List<Receipt>());
	}
}
