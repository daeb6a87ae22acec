#if UNITY_IPHONE || OUYA || RIV
#define AUTOSHOP
#endif

#define OUYALOCAL

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;
using Chess2.Networking;
using Chess2.BaseClient;

public class Store : GameScreen
{
  private const string PendingPurchasedProductsKey = "PendingProducts";

  private static void NotifyCrowns()
  {
    if (ReportedCrowns.HasValue)
      Crowns.Notify(ReportedCrowns.Value + UnreportedCrowns);
  }

  public static UpdateEvent<int> Crowns = new UpdateEvent<int>();

  private static int _UnreportedCrowns = 0;
  private static int UnreportedCrowns { get { return _UnreportedCrowns; } set { _UnreportedCrowns = value; NotifyCrowns(); } }
  private static int? _ReportedCrowns = null;
  private static int? ReportedCrowns { get { return _ReportedCrowns; } set { _ReportedCrowns = value; NotifyCrowns(); } }

  private bool? StarterEnabled;
  private GameObject Large, Starter;

  public Store()
  {
    SideMenuScreen.Add(this, "Store", null);

    var parent = Composition<MenuScreen>().ParentView;

    if(!Platforms.Current.UsesCrowns())
    {
      parent.gameObject.Destroy();
      return;
    }

    ServerConnector.PlayerDataReceived.AddObserver(
      delegate(PlayerData playerData)
      {
        ReportedCrowns = playerData.Crowns;
      }
    );

    if (Platforms.Current == Platforms.Ouya)
    {
      ReportToServer(LoadUnreportedCrowns(), 0);

      OUYA.PurchaseRecv.OnResponse(delegate(OuyaSDK.Product product)
      {
        if(ProductCheatSheet.IsEntitlement(product.identifier))
          OUYA.Server.Fetch(() => 
          {
            OuyaSDK.requestReceiptList();  
          });
        else
        {
          StorePurchasedProductLocally(ProductToReceipt(product));
        }

        if (product.identifier == "StarterCrowns")
        {
          StarterEnabled = false;
        }

        SoundBanks.StoreCrownBuy.Play();
      }
      );
    }

    Large = parent.Child("Large").gameObject;
    Starter = Large.Copy();

    Starter.transform.localPosition = Large.transform.localPosition;
    Starter.transform.name = "Starter";

    Starter.transform.Child("Count").GetComponent<TextMeshX>().Text = "720 Crowns";
    Starter.transform.Child("FreeText").GetComponent<TextMeshX>().Text = "One time discount - $4 off!";
    Starter.transform.Child("Price").GetComponent<TextMeshX>().Text = "$5.99";

    if (Platforms.Current == Platforms.Ouya)
    {
      OUYA.NewReceiptRecv.OnResponse(delegate(List<OuyaSDK.Receipt> receipts)
      {
        List<OuyaReceipt> ouyaReceipts = new List<OuyaReceipt>();

        foreach(var receipt in receipts)
        {
          ouyaReceipts.Add(ReceiptToReceipt(receipt));
        }
        
        if(ouyaReceipts.Count > 0)
          ReportToServer(ouyaReceipts, 0);

        foreach (var receipt in receipts)
        {
          if (receipt.identifier == "StarterCrowns")
          {
            StarterEnabled = false;
          }
        }

        if(StarterEnabled == null)
        {
          StarterEnabled = true;
        }
      }
      );

      OUYA.Server.Fetch(() =>
      {
        OuyaSDK.requestReceiptList();
      });
    }

    parent.Child("Redeem Code").gameObject.Destroy();
    parent.gameObject.SetActive(false);

    Composition<MenuScreen>().UpdateItems(Items());
  }

  private void EnableStarter(bool enabled)
  {
    Large.SetActive(!enabled);
    Starter.SetActive(enabled);
  }

  private OuyaReceipt ProductToReceipt(OuyaSDK.Product product)
  {
    OuyaReceipt receipt = new OuyaReceipt()
    {
      Original = product.ToBytes(),
      ProductID = product.identifier,
      Uuid = Guid.NewGuid().ToString()
    };

    return receipt;
  }

  private OuyaReceipt ReceiptToReceipt(OuyaSDK.Receipt receipt)
  {
    OuyaReceipt ouyaReceipt = new OuyaReceipt()
    {
      Original = receipt.ToBytes(),
      ProductID = receipt.identifier,
      Uuid = receipt.uuid
    };

    return ouyaReceipt;
  }

  private void ReportToServer(List<OuyaReceipt> receipts, int crownDiff)
  {
    UnreportedCrowns += crownDiff;

    ISubscription subscription = null;

    ServerConnector.HasSession.AddObserver(delegate(Client client)
    {
      if (client == null)
        return;

      var request = client.RecordPurchase(receipts);
      request.OnResponse(delegate(int reportedCrowns)
      {
        ReportedCrowns = reportedCrowns;
        UnreportedCrowns -= crownDiff;

        // We only need to wait for the first successfull server interaction
        // from a user
        subscription.Unsubscribe();        
      }
      );
    }, ref subscription);
  }

  private void StorePurchasedProductLocally(OuyaReceipt receipt)
  {
    if (Platforms.Current != Platforms.Ouya)
      throw new NotImplementedException();

    MainThread.Execute(() =>
    {
      List<OuyaReceipt> purchasedProducts = LoadUnreportedCrowns();
      foreach(var product in purchasedProducts)
      {
        if (product.Uuid == receipt.Uuid)
          return; // Product already stored!
      }

      purchasedProducts.Add(receipt);

      int crownDiff = (int)ProductCheatSheet.Crowns(receipt.ProductID);

      ReportToServer(new List<OuyaReceipt>{ receipt }, crownDiff);

      // Save the local purchase for later if no connection to the server exists!
      StoreUnreportedCrowns(purchasedProducts);
    }
    );
  }

  private void StoreUnreportedCrowns(List<OuyaReceipt> purchasedProducts)
  {
    if (Platforms.Current != Platforms.Ouya)
      throw new NotImplementedException();

    string purchasedProductsXML = purchasedProducts.ToXml();
    Platforms.Current.Settings.Set(PendingPurchasedProductsKey, purchasedProductsXML);
  }

  private List<OuyaReceipt> LoadUnreportedCrowns()
  {
    if (Platforms.Current != Platforms.Ouya)
      throw new NotImplementedException();

    string purchasedProductsXML = OuyaSDK.getGameData(PendingPurchasedProductsKey);

    List<OuyaReceipt> purchasedProducts = new List<OuyaReceipt>();
    if (!purchasedProductsXML.IsNullOrEmpty())
      purchasedProducts = purchasedProductsXML.FromXML<List<OuyaReceipt>>();

    return purchasedProducts;
  }

  private void Purchase(OuyaSDK.Purchasable purchasable)
  {
    OUYA.Server.Fetch(() =>
    {
      OuyaSDK.requestPurchase(purchasable);
    });
    Pop();
  }

  public Pairs<string, System.Action> Items()
  {
    bool starterEnabled = StarterEnabled.GetValueOrDefault(false);
    EnableStarter(starterEnabled);

    var items = new Pairs<string,System.Action>();

    var addItem = new System.Action<string, OuyaSDK.Purchasable>(
      (name, purchasable) =>
      {
        items.Add(name, () =>
        { 
          Purchase(purchasable);
        }
        );
      }
    );

    var parent = Composition<MenuScreen>().ParentView;

    foreach (var purchasable in OUYA.Purchasables())
    {
      var name = purchasable.productId.Substring(0, purchasable.productId.Length - 6);

      var child = parent.FindChild(name);
      if (child == null) continue;
      if (!child.gameObject.activeSelf) continue;

      addItem(name, purchasable);
    }

    return items;
  }
}
