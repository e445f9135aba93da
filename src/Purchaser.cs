using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// The shop catalogue and the purchases; only what the store reports as paid counts.
/// </summary>
public class Purchaser
{
    public delegate void PurchaseCallback(PurchaseStatus status, string error, ShopElement shopElement);

    private readonly List<ShopElement> catalogue = new List<ShopElement>
    {
        new ShopElement(ShopProductNames.TraineePackHard, 300000, "$2.99", ProductType.Consumable),
        new ShopElement(ShopProductNames.AdsFree, 0, "$1.99", ProductType.NonConsumable),
        new ShopElement(ShopProductNames.BuyAllPlanes, PlanesCharacteristics.GetAllPlanesValue(), "$39.99", ProductType.Consumable),
        new ShopElement(ShopProductNames.CherstmasPack, 500000, "$9.99", ProductType.Consumable),
        new ShopElement(ShopProductNames.HollidayPack, 1000000, "$19.99", ProductType.Consumable)
    };

    public int GetItemValue(ShopProductNames product)
    {
        return GetElement(product).value;
    }

    /// <summary>
    /// The amount as text, for a product given by its number.
    /// </summary>
    public string GetItemValue(int product)
    {
        return GetItemValue((ShopProductNames)product).ToString("N0");
    }

    public string GetItemPriceString(ShopProductNames product)
    {
        return GetElement(product).price;
    }

    public string GetItemPriceString(int product)
    {
        return GetItemPriceString((ShopProductNames)product);
    }

    /// <summary>
    /// The store product id is the product's name.
    /// </summary>
    public void BuyProduct(ShopProductNames product, PurchaseCallback onComplete)
    {
        ShopElement element = GetElement(product);
        Billing.Purchase(product.ToString(), (paid, error) =>
        {
            onComplete(paid ? PurchaseStatus.Complete : PurchaseStatus.Failed, error, element);
        });
    }

    /// <summary>
    /// Reports each product the store gives back; a failure when there is none.
    /// </summary>
    public void RestorePurchases(PurchaseCallback onComplete)
    {
        Billing.RestorePurchases(productIds =>
        {
            if (productIds == null || productIds.Length == 0)
            {
                onComplete(PurchaseStatus.Failed, "Nothing to restore", null);
                return;
            }
            foreach (string id in productIds)
            {
                ShopElement element = catalogue.Find(e => e.productName.ToString() == id);
                if (element != null)
                {
                    onComplete(PurchaseStatus.Complete, null, element);
                }
            }
        });
    }

    private ShopElement GetElement(ShopProductNames product)
    {
        return catalogue.Find(e => e.productName == product);
    }
}
