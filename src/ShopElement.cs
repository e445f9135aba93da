using UnityEngine.Purchasing;

/// <summary>
/// A product of the shop: what it gives (value), its store price and its kind.
/// </summary>
public class ShopElement
{
    public ShopProductNames productName;
    public int value;
    public string price;
    public ProductType productType;

    public ShopElement(ShopProductNames productName, int value, string price, ProductType productType)
    {
        this.productName = productName;
        this.value = value;
        this.price = price;
        this.productType = productType;
    }
}
