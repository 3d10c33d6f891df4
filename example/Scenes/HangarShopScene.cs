// The shop hangar (HangarManager, v1): the hangars of the new game are open (Refill, TireService), the others are
// sold in the shop window (Price, Buy, Cancel); money at the top right; each open hangar has a quest, its intro
// voice plays before its scene loads.
using OBTAVEL_Prototype;
using UnityEngine;
using UnityEngine.UI;

public static class HangarShopScene
{
    public static void Build()
    {
        Kit.MainCamera();
        HangarManager manager = null;
        GameObject shop = Kit.Obj("ShopWindow");
        Kit.Add<Image>(shop);
        Text price = Kit.Add<Text>(Kit.Obj("Price", shop.transform, 0, 1));
        Button buy = HangarScene.UiButton("Buy", shop.transform, -1.5f, -1, () => manager.TryBuyNewHangar());
        Button cancel = HangarScene.UiButton("Cancel", shop.transform, 1.5f, -1, () => manager.CancelButton());

        manager = Kit.Add<HangarManager>(Kit.Obj("HangarManager"), "hangars", HangarScene.Hangars(false),
            "GameMoneyText", Kit.Add<Text>(Kit.Obj("Money", null, 7.5f, 4.4f)), "ShopWindowHangar", shop,
            "openHangarColor", Color.white, "lockHangarColor", new Color(0.5f, 0.5f, 0.5f, 1), "priceCarWash", 100,
            "priceTuning", 400, "priceWorkShop", 200, "pricePainting", 300, "backMenuButton", HangarScene.Back(() => { }),
            "audioHangar", true, "cancel", cancel, "buy", buy, "price", price);
    }
}
