using System;
using System.IO;
using Promo;
using UnityEngine;
using UnityEngine.UI;

// Scene "MainMenu", the services' part: Play Games sign-in and the cloud save of bought coins, the shop's coin
// packs (sold through the billing stand-in), and the cross-promotion canvas, shown by a toggle, whose list of games
// comes from promo.json beside the program (a file: URL).
public static partial class Host
{
    static partial void BuildMenuServices(Transform canvas)
    {
        Add<GPGS_Init>("GPGS_Init");
        Add<Unity_SavedGame>("Unity_SavedGame");

        Transform coins = Go("CoinPacks", canvas.Find("ShopPanel")).transform;
        foreach (int pack in new[] { 1000, 5000 })
            Button("Buy" + pack, coins, () => Unity_PurchaiseIAP.Instance.Buy_Coins(pack));

        GameObject promo = Go("Promo", canvas);
        promo.SetActive(false);
        PromoModule module = Add<PromoModule>("PromoModule");
        module.UrlJson = new Uri(Path.Combine(AppContext.BaseDirectory, "promo.json")).AbsoluteUri;
        module.promoCanvas = promo;
        module.content = Add<RectTransform>("Content", promo.transform);
        module.content.gameObject.AddComponent<ResetTimerAmination>();
        module.iconPrefab = Engine.Asset(() => Go("Icon", null, typeof(RectTransform), typeof(Image), typeof(Button), typeof(OpenUrl)));
        promo.AddComponent<contentController>().content = module.content.gameObject;
        promo.AddComponent<NamesGame>().textGame = Label("Name", promo.transform);
        Toggle toggle = Add<Toggle>("PromoToggle", canvas);
        toggle.onValueChanged.AddListener(toggle.gameObject.AddComponent<UI_PromoController>().Change_VisiblePromo);
    }
}
