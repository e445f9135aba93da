/*
 * Shows store prices for two holiday packs, read from the GameManager's Purchaser at start. The
 * buy button opens the dollar shop popup, and the close button closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPopup : GenericPopup
{
    
    [SerializeField] Text price1;
    [SerializeField] Text price2;

    public override void Start()
    {
        base.Start();
        price1.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString(ShopProductNames.CherstmasPack);
        price2.text = Singleton<GameManager>.Instance.Purchaser.GetItemPriceString(ShopProductNames.HollidayPack);

    }

    public override void PerformClickActionsPopup(GameObject button, int id)
    {
        base.PerformClickActionsPopup(button, id);

        if (button.name == "CloseButton")
        {
            ClosePopup();
        }

        if (button.name == "BuyPlaneButton")
        {
            AssetsLoader.Load(PopupNames.DollarsShopPopup.ToString(), (GenericInterfaceController)null);
        }
    }

}
