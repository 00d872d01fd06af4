/*
 * Drives the equip-and-shop screen through its buttons' onClick handlers and checks GameSettings,
 * the dialogs and the in-app purchase records. Shop boots, sets the starting coins and loads the
 * scene with enough frames for the lists to build. Each test therefore begins with filled ball,
 * power-up and promo lists. Real-money buttons go through IAPController, which grants nothing
 * until ProcessPurchase is called.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>The frames that building the ball and power-up lists takes: each icon is ready a frame later.</summary>
    const int ListFrames = 40;

    /// <summary>
    /// The default of 150 coins is the base that the coin totals below are worked from.
    /// </summary>
    void Shop(int coins = 150)
    {
        Boot();
        GameSettings.currency = coins;
        Load("EquipAndShopScreen", frames: ListFrames);
    }

    [Fact]
    public void J22_ScreensSwitchAndSave()
    {
        Shop();
        var shop = Find<EquipAndShopScreen>();
        // ToggleScreen activates only the named screen, and the gameplay save key is present
        // afterwards.
        shop.ToggleScreen("PowerUps");
        Assert.Equal(new[] { false, true, false }, shop.screens.Select(s => s.activeSelf).ToArray());
        Assert.True(PlayerPrefs.HasKey(GameSettings.META_GAMEPLAY_SAVE));
        shop.BackToMenu();
        Engine.Step();
        Assert.False(Loaded("EquipAndShopScreen"));
    }

    [Fact]
    public void J23_BallShop()
    {
        Shop();
        var modules = Find<MegaBallShopController>().content.GetComponentsInChildren<BallStoreModuleView>();
        // Ball cards are ordered 1, 0, 2, not by id.
        Assert.Equal(new[] { 1, 0, 2 }, modules.Select(m => m.ballID).ToArray());
        // Buying ball 1 takes 150 down to 50 and also equips it, which moves the equipped mark to
        // that card.
        modules[0].buy.onClick.Invoke();
        Assert.Equal(50, GameSettings.currency);
        Assert.Contains(1, GameSettings.buyedBalls);
        Assert.Equal(1, GameSettings.currentBall);
        Assert.True(modules[0].equipped.gameObject.activeSelf && !modules[1].equipped.gameObject.activeSelf);
        // With 50 coins, ball 2 is refused with the earn-coins dialog. Its money button grants
        // nothing either, because no purchase is processed.
        modules[2].buy.onClick.Invoke();
        Engine.Step(2);
        Assert.Equal("Play more matches to earn coins.", DialogText());
        Assert.DoesNotContain(2, GameSettings.buyedBalls);
        modules[2].moneyBuy.onClick.Invoke();
        Assert.DoesNotContain(2, GameSettings.buyedBalls);
        Assert.False(GameSettings.haveBuyedSomething);
        // Equipping the owned ball 0 switches currentBall and logs the equip analytics event.
        modules[1].equip.onClick.Invoke();
        Assert.Equal(0, GameSettings.currentBall);
        Assert.Equal("EquipMegaBallInStore", UnityEngine.Analytics.Analytics.events.Last().Key);
    }

    [Fact]
    public void J24_PowerUpShop()
    {
        Shop();
        GameSettings.stamina = 50;
        var modules = Find<PowerUpShopController>().content.GetComponentsInChildren<PowerUpStoreModuleView>();
        Assert.Equal(13, modules.Length);
        // Stamina x1 is power-up 9. Buying it takes 150 to 130, and using it raises stamina from
        // 50 to 60 and consumes it. A second use with none left shows a dialog instead.
        PowerUpStoreModuleView stamina = modules.First(m => m.iconName == "stamina_x1");
        stamina.buy.onClick.Invoke();
        Assert.Equal(1, GameSettings.buyedPowerUps[9]);
        Assert.Equal(130, GameSettings.currency);
        Assert.Equal("x1", stamina.quantity.text);
        stamina.use.onClick.Invoke();
        Assert.Equal(60f, GameSettings.stamina);
        Assert.Equal(0, GameSettings.buyedPowerUps[9]);
        stamina.use.onClick.Invoke();
        Engine.Step(2);
        Assert.Equal("Buy more to use one.", DialogText());
        stamina.moneyBuy.onClick.Invoke();
        Assert.Equal(0, GameSettings.buyedPowerUps[9]);
    }

    [Fact]
    public void J25_PromotionsGiveTheirItems()
    {
        Shop();
        var modules = Find<PromoShopController>().content.GetComponentsInChildren<PromoModuleView>();
        Assert.Equal(new[] { "NoColumn", "Coins", "TwoColumns", "ThreeColums" }, modules.Select(m => m.name).ToArray());
        Assert.Equal("fire_pack", modules[2].title.text);
        // The fire pack bought with money grants nothing, because no purchase is processed.
        modules[2].buyWithMoney.onClick.Invoke();
        Assert.DoesNotContain(1, GameSettings.buyedBalls);
        // The first card positions of both lists are recorded, so the rebuild after a coin
        // purchase can be checked to lay them out in the same place.
        Transform[] lists = { Find<MegaBallShopController>().content.transform, Find<PowerUpShopController>().content.transform };
        Vector2[] firstCards = lists.Select(l => ((RectTransform)l.GetChild(0)).anchoredPosition).ToArray();
        // The NoColumn pack gives ball 2 and two each of power-ups 0 and 12. The lists rebuild
        // over ListFrames.
        modules[3].buyWithCoins.onClick.Invoke();
        Engine.Step(ListFrames);
        Assert.Equal(firstCards, lists.Select(l => ((RectTransform)l.GetChild(0)).anchoredPosition).ToArray());
        Assert.Contains(2, GameSettings.buyedBalls);
        Assert.Equal(2, GameSettings.buyedPowerUps[0]);
        Assert.Equal(2, GameSettings.buyedPowerUps[12]);
        // With ball 1 already owned, the fire pack gives nothing until the dialog is confirmed.
        // After that, three of power-up 9 arrive.
        GameSettings.buyedBalls.Add(1);
        modules[2].buyWithCoins.onClick.Invoke();
        Assert.Equal(0, GameSettings.buyedPowerUps[9]);
        Engine.Step(2);
        Assert.Equal("You already own this ball. Buy anyway?", DialogText());
        ClickDialog("BotaoSim");
        Assert.Equal(3, GameSettings.buyedPowerUps[9]);
    }

    [Fact]
    public void J26_PurchasesRegisterBuyAndProcess()
    {
        Shop();
        var iap = Find<IAPController>();
        // Three products are registered with the store, in this order.
        Assert.Equal(new[] { "coins_pack", "fire_pack", "champion_pack" }, UnityPurchasing.store.products.all.Select(p => p.definition.id).ToArray());
        string bought = null;
        // An unknown id is never asked of the store. A known one is asked, but its callback waits
        // for ProcessPurchase.
        iap.BuyProductID("unknown", id => bought = id);
        Assert.Empty(UnityPurchasing.purchasesAsked);
        iap.BuyProductID("coins_pack", id => bought = id);
        Assert.Null(bought);
        iap.ProcessPurchase(new PurchaseEventArgs(UnityPurchasing.store.products.WithID("coins_pack")));
        Assert.Equal("coins_pack", bought);
        // Restore fails on the default platform and continues once the platform is set to iPhone.
        iap.RestorePurchases();
        Assert.Contains(Debug.logs, l => l.StartsWith("RestorePurchases FAIL. Not supported"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        iap.RestorePurchases();
        Assert.Contains(Debug.logs, l => l.StartsWith("RestorePurchases continuing"));
    }
}
