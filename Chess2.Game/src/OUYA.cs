/*
 * Connects OuyaSDK listener callbacks to RequestResponse objects that the rest of the game
 * subscribes to. It also runs SDK server calls one at a time through a coroutine queue. Setup
 * registers the four listeners and forwards every response and error from them into
 * AnyServerRequestSend. That aggregate frees the queue for its next call and, for errors other
 * than "Cancelled", posts a news ticker item. Control flows from Setup queuing the gamer-info
 * fetch, to a successful gamer-info response queuing a product-list request that waits for IAP
 * initialisation. Receipt results are filtered so only receipts not seen before are published.
 */
using WeltaVan;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OuyaServerExc : Exception
{
  public OuyaServerExc(string message) : base(message) { }
}

public class OUYA
{
  /// <summary>
  /// Each public ...Recv field is the same object as a private ...Send field, typed as IRequest.
  /// Subscribers attach handlers here, while the listener classes raise results through the Send
  /// side.
  /// </summary>
  public static IRequest<GamerInfo> GamerInfoRecv = OuyaGamerInfo.GamerInfoSend;
  /// <summary>
  /// Every listener result ends up here: responses as false, errors passed through unchanged. The
  /// value only signals that the last server call has finished.
  /// </summary>
  private static RequestResponse<bool> AnyServerRequestSend = new RequestResponse<bool>(new UpdateEvent<bool>(), new UpdateEvent<WeltaVan.Error>());
  public static IRequest<bool> AnyServerRequestRecv = AnyServerRequestSend;
  public static ServerCls Server;
  /// <summary>
  /// Filled on the first call to Purchasables() and returned from then on.
  /// </summary>
  private static List<OuyaSDK.Purchasable> _Purchasables;
  public static IRequest<List<OuyaSDK.Product>> ProductsRecv = OuyaProducts.ProductsSend;
  public static IRequest<OuyaSDK.Product> PurchaseRecv = OuyaPurchases.PurchaseSend;

  // Note: while Messages have an "Updated" flag, it doesn't tell us if the message came from the server or the player. So we don't respond until we get a new receipt.
  public static IRequest<List<OuyaSDK.Receipt>> NewReceiptRecv = OuyaReceipts.NewReceiptSend;

  public class GamerInfo
  {
    public string UUID;
    public string Username;
  }

  private class OuyaGamerInfo : OuyaSDK.IFetchGamerInfoListener
  {
    public static RequestResponse<GamerInfo> GamerInfoSend = new RequestResponse<GamerInfo>(new UpdateEvent<GamerInfo>(), new UpdateEvent<WeltaVan.Error>());

    public void OuyaFetchGamerInfoOnSuccess(string uuid, string username)
    {
      Logger.Log("OuyaFetchGamerInfoOnSuccess");
      // A successful fetch publishes the pair as a GamerInfo. Setup's handlers then release the
      // fetch queue and queue the product request.
      GamerInfoSend.ResponseReceived(new GamerInfo { UUID = uuid, Username = username });
    }
    public void OuyaFetchGamerInfoOnFailure(int errorCode, string errorMessage)
    {
      Logger.Log("OuyaFetchGamerInfoOnFailure");
      // Failures become an Error whose message reads "<message> [Code: <n>]". For example, message
      // "Timeout" with code 5 gives "Timeout [Code: 5]".
      GamerInfoSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = StringExtensions.FormatX("{0} [Code: {1}]", errorMessage, errorCode) });
    }

    public void OuyaFetchGamerInfoOnCancel()
    {
      Logger.Log("OuyaFetchGamerInfoOnCancel");
      // Cancellation is reported as an error with Message exactly "Cancelled". Setup's error
      // handler compares against this text to show no news item.
      GamerInfoSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = "Cancelled" });
    }
  }

  public class ServerCls
  {
    /// <summary>
    /// Each entry pairs an action with whether it must wait for IAP initialisation. Fetch and
    /// FetchForever both lock the queue before touching it.
    /// </summary>
    WeltaVan.FifoQueue<WeltaVan.Pair<Action, bool>> Fetchers = new WeltaVan.FifoQueue<WeltaVan.Pair<Action, bool>>();
    public ServerCls(GameObject parent)
    {
      // The queue is drained by a coroutine hosted on the given GameObject, so it only runs while
      // that object is active.
      parent.StartCoroutine(FetchForever());
    }

    /// <summary>
    /// isIAP defaults to true, so callers must pass false for calls that may run before
    /// OuyaSDK.isIAPInitComplete() is true.
    /// </summary>
    public void Fetch(Action fetcher, bool isIAP = true)
    {
      lock (Fetchers)
      {
        Fetchers.Enqueue(new WeltaVan.Pair<Action, bool>(fetcher, isIAP));
      }
    }

    IEnumerator FetchForever()
    {
      // This local is shared with the two handlers below. It is cleared just before each queued
      // call and set again when any listener reports a response or an error. So only one call is
      // in flight, and the next queued action waits until a listener reports back.
      bool fetchReady = true;

      OUYA.AnyServerRequestRecv.OnError(delegate (WeltaVan.Error error) { fetchReady = true; });
      OUYA.AnyServerRequestRecv.OnResponse(delegate (bool response) { fetchReady = true; });

      while (true)
      {
        // Waiting for the end of the frame first means at most one action is dequeued per frame.
        // An empty queue just waits for the next frame.
        yield return Routine.EndOfFrame;

        Action fetch;
        bool isIAP;
        lock (Fetchers)
        {
          if (Fetchers.Count() == 0) continue;
          WeltaVan.Pair<Action, bool> next = Fetchers.Dequeue();
          fetch = next.Key;
          isIAP = next.Value;
        }

        // The action has already left the queue while it waits here, so actions enqueued meanwhile
        // stay behind it in order.
        while (!fetchReady)
          yield return Routine.EndOfFrame;

        if (isIAP)
          while (!OuyaSDK.isIAPInitComplete())
            yield return Routine.EndOfFrame;

        // The flag is cleared before the call, not after. A listener that answers synchronously
        // inside fetch() sets it back to true, and clearing it afterwards would lose that answer
        // and stall the queue.
        fetchReady = false;
        fetch();
      }
    }
  }


  private class OuyaProducts : OuyaSDK.IGetProductsListener
  {
    public static RequestResponse<List<OuyaSDK.Product>> ProductsSend = new RequestResponse<List<OuyaSDK.Product>>(new UpdateEvent<List<OuyaSDK.Product>>(), new UpdateEvent<WeltaVan.Error>());
    public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products)
    {
      Logger.Log("OuyaGetProductsOnSuccess");
      ProductsSend.ResponseReceived(products);
    }
    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {
      Logger.Log("OuyaGetProductsOnFailure");
      ProductsSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = StringExtensions.FormatX("{0} [Code: {1}]", errorMessage, errorCode) });
    }

    public void OuyaGetProductsOnCancel()
    {
      Logger.Log("OuyaFetchGamerInfoOnCancel");
      ProductsSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = "Cancelled" });
    }
  }

  private class OuyaPurchases : OuyaSDK.IPurchaseListener
  {
    public static RequestResponse<OuyaSDK.Product> PurchaseSend = new RequestResponse<OuyaSDK.Product>(new UpdateEvent<OuyaSDK.Product>(), new UpdateEvent<WeltaVan.Error>());
    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
      Logger.Log("OuyaPurchaseOnSuccess");
      PurchaseSend.ResponseReceived(product);
    }
    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {
      Logger.Log("OuyaPurchaseOnFailure");
      PurchaseSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = StringExtensions.FormatX("{0} [Code: {1}]", errorMessage, errorCode) });
    }

    public void OuyaPurchaseOnCancel()
    {
      Logger.Log("OuyaPurchaseOnCancel");
      PurchaseSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = "Cancelled" });
    }
  }

  private class OuyaReceipts : OuyaSDK.IGetReceiptsListener
  {
    // Note: while Messages have an "Updated" flag, it doesn't tell us if the message came from the server or the player. So we don't respond until we get a new receipt.
    public static RequestResponse<List<OuyaSDK.Receipt>> NewReceiptSend = new RequestResponse<List<OuyaSDK.Receipt>>(new UpdateEvent<List<OuyaSDK.Receipt>>(), new UpdateEvent<WeltaVan.Error>());

    /// <summary>
    /// Seen receipt ids persist for this listener's lifetime, so each receipt is published at most
    /// once. For example, a first success with [a, b] publishes [a, b], and a later one with [a, b,
    /// c] publishes only [c]. When every receipt was already seen, an empty list is still
    /// published.
    /// </summary>
    public HashSet<string> UUids = new HashSet<string>();
    public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
    {
      var newReceipts = new List<OuyaSDK.Receipt>();

      foreach (OuyaSDK.Receipt receipt in receipts)
      {
        if (UUids.Contains(receipt.uuid)) continue;
        UUids.Add(receipt.uuid);

        newReceipts.Add(receipt);
      }
      NewReceiptSend.ResponseReceived(newReceipts);
    }
    public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
    {
      NewReceiptSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = StringExtensions.FormatX("{0} [Code: {1}]", errorMessage, errorCode) });
    }

    public void OuyaGetReceiptsOnCancel()
    {
      NewReceiptSend.ErrorReceived(new WeltaVan.Error { ExcType = typeof(OuyaServerExc), Message = "Cancelled" });
    }
  }

  /// <summary>
  /// A vSyncCount of 2 presents a frame every second vertical blank, which is 30 fps on a 60 Hz
  /// display. The resolution is fixed at 1920x1080 with fullscreen false.
  /// </summary>
  static void SetResolution()
  {
    QualitySettings.vSyncCount = 2;
    Screen.SetResolution(1920, 1080, false);
  }

  public static List<OuyaSDK.Purchasable> Purchasables()
  {
    // The list is built once with one Purchasable per identifier. Later calls return the same list
    // instance, so changes a caller makes to it are seen by every later caller.
    if (_Purchasables != null) return _Purchasables;
    string[] ProductIdentifiers = { "SmallCrowns", "MediumCrowns", "LargeCrowns", "StarterCrowns", "XLargeCrowns", "BallerCrowns" };
    List<OuyaSDK.Purchasable> ret = _Purchasables = new List<OuyaSDK.Purchasable>();
    foreach (string identifier in ProductIdentifiers)
      ret.Add(new OuyaSDK.Purchasable
      {
        productId = identifier,
      });
    return ret;
  }

  public static void Setup(GameObject OuyaGameObject)
  {
    VelrotoObject.DontDestroyOnLoad(OuyaGameObject);
    // Creating ServerCls starts the fetch coroutine on this object, so Setup needs an active
    // OuyaGameObject.
    OUYA.Server = new OUYA.ServerCls(OuyaGameObject);
    OuyaSDK.registerFetchGamerInfoListener(new OuyaGamerInfo());
    OuyaSDK.registerGetProductsListener(new OuyaProducts());
    OuyaSDK.registerGetReceiptsListener(new OuyaReceipts());
    OuyaSDK.registerPurchaseListener(new OuyaPurchases());

    // Errors from all four result streams share this forwarder, so the aggregate error handler
    // sees every SDK failure.
    Action<WeltaVan.Error> disableAnyServerRequest = delegate (WeltaVan.Error error)
    {
      AnyServerRequestSend.ErrorReceived(error);
    };

    // Every result stream reports completion to the aggregate, which sets fetchReady in
    // FetchForever. These handlers are attached before the first fetch is queued, and that fetch
    // runs no earlier than the end of the frame.
    GamerInfoRecv.OnResponse(delegate (GamerInfo info) { AnyServerRequestSend.ResponseReceived(false); });
    GamerInfoRecv.OnError(disableAnyServerRequest);
    ProductsRecv.OnResponse(delegate (List<OuyaSDK.Product> product) { AnyServerRequestSend.ResponseReceived(false); });
    ProductsRecv.OnError(disableAnyServerRequest);
    PurchaseRecv.OnResponse(delegate (OuyaSDK.Product purchase) { AnyServerRequestSend.ResponseReceived(false); });
    PurchaseRecv.OnError(disableAnyServerRequest);
    NewReceiptRecv.OnResponse(delegate (List<OuyaSDK.Receipt> receipt) { AnyServerRequestSend.ResponseReceived(false); });
    NewReceiptRecv.OnError(disableAnyServerRequest);

    // Cancellations stay silent. An error whose message contains "Looks like your Internet" is
    // reworded to "Cannot connect to OUYA" before being shown.
    AnyServerRequestRecv.OnError(delegate (WeltaVan.Error error)
    {
      if (error.Message != "Cancelled")
      {
        if (error.Message.Contains("Looks like your Internet"))
          error.Message = "Cannot connect to OUYA";
        NewsTicker.NewsItem message = new NewsTicker.NewsItem(NewsTicker.NewsType.ERROR, error.Message);
        NewsTicker.Add(message, 8f);			// Postpone for 8 seconds, so it appears after the "Getting Store" news msg
      }
    });

    // This is a second handler on the same stream. After gamer info arrives, the product-list
    // request is queued with isIAP true, so it waits for IAP initialisation before it runs.
    GamerInfoRecv.OnResponse(delegate (GamerInfo info)
    {
      Server.Fetch(delegate
      {
        List<OuyaSDK.Purchasable> purchasable = OUYA.Purchasables();
        OuyaSDK.requestProductList(purchasable);
      }, true);
    });

    PurchaseRecv.OnResponse(delegate (OuyaSDK.Product product) { });

    // Queued with isIAP false so the gamer-info request does not wait for IAP initialisation. Its
    // response starts the product request above.
    OUYA.Server.Fetch(OuyaSDK.fetchGamerInfo, false);

    SetResolution();
    OuyaSDK.showCursor(false);
  }
}
