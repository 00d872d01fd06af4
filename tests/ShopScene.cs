// The engine's part for the locker: what EquipAndShopScreen holds.
using UnityEngine;
using UnityEngine.UI;

public static class ShopScene
{
    /// <summary>
    /// Maps the scene name to Build, so loading EquipAndShopScreen runs Build to create its
    /// objects.
    /// </summary>
    public static void Register() { Engine.scenes["EquipAndShopScreen"] = Build; }

    /// <summary>
    /// Gives a Button a child Text named Texto, the form each module's moneyBuy field receives.
    /// </summary>
    static Button MoneyButton(string name, Transform parent)
    {
        Button button = Scenes.Add<Button>(name, parent);
        Scenes.Add<Text>("Texto", button.transform);
        return button;
    }

    /// <summary>
    /// Builds the ball card that Engine.Asset turns into the ball list's prefab. It is a 600×200
    /// RectTransform with the image, texts, three stat bars, buy, money and equip buttons and the
    /// equipped mark assigned to the view's fields.
    /// </summary>
    static GameObject BallModule()
    {
        var m = Scenes.Add<BallStoreModuleView>("BallModule");
        ((RectTransform)m.transform).sizeDelta = new Vector2(600, 200);
        m.ball = Scenes.Add<Image>("Ball", m.transform);
        m.title = Scenes.Add<Text>("Title", m.transform);
        m.priceText = Scenes.Add<Text>("Price", m.transform);
        m.barVelocity = Scenes.Add<Image>("Velocity", m.transform);
        m.barPrecision = Scenes.Add<Image>("Precision", m.transform);
        m.barStamina = Scenes.Add<Image>("Stamina", m.transform);
        m.buy = Scenes.Add<Button>("Buy", m.transform);
        m.moneyBuy = MoneyButton("MoneyBuy", m.transform);
        m.equip = Scenes.Add<Button>("Equip", m.transform);
        m.equipped = Scenes.Add<Image>("Equipped", m.transform);
        return m.gameObject;
    }

    /// <summary>
    /// Builds the power-up card, 150 high. It adds quantity and description texts and a use button
    /// in place of the ball card's bars and equip controls.
    /// </summary>
    static GameObject PowerUpModule()
    {
        var m = Scenes.Add<PowerUpStoreModuleView>("PowerUpModule");
        ((RectTransform)m.transform).sizeDelta = new Vector2(600, 150);
        m.powerup = Scenes.Add<Image>("Icon", m.transform);
        m.title = Scenes.Add<Text>("Title", m.transform);
        m.priceText = Scenes.Add<Text>("Price", m.transform);
        m.quantity = Scenes.Add<Text>("Quantity", m.transform);
        m.description = Scenes.Add<Text>("Description", m.transform);
        m.buy = Scenes.Add<Button>("Buy", m.transform);
        m.use = Scenes.Add<Button>("Use", m.transform);
        m.moneyBuy = MoneyButton("MoneyBuy", m.transform);
        return m.gameObject;
    }

    /// <summary>
    /// Gives a promo card one icon and one quantity text per column. The name passed in becomes the
    /// GameObject name, which is what ShopTests compares to check the order of the promos.
    /// </summary>
    static GameObject PromoModule(string name, int columns)
    {
        var m = Scenes.Add<PromoModuleView>(name);
        ((RectTransform)m.transform).sizeDelta = new Vector2(600, 250);
        m.icons = new Image[columns];
        m.quantity = new Text[columns];
        for (int i = 0; i < columns; i++)
        {
            m.icons[i] = Scenes.Add<Image>("Icon" + i, m.transform);
            m.quantity[i] = Scenes.Add<Text>("Quantity" + i, m.transform);
        }
        m.title = Scenes.Add<Text>("Title", m.transform);
        m.priceText = Scenes.Add<Text>("Price", m.transform);
        m.buyWithCoins = Scenes.Add<Button>("BuyWithCoins", m.transform);
        m.buyWithMoney = Scenes.Add<Button>("BuyWithMoney", m.transform);
        return m.gameObject;
    }

    /// <summary>
    /// Creates the canvas with the screens in the order Balls, PowerUps, Promos, which is the index
    /// order the toggling test expects. One IAPController is shared by all three shop controllers,
    /// and each list's content sits under its own screen.
    /// </summary>
    public static void Build()
    {
        Canvas canvas = Scenes.Canvas("ShopCanvas");
        var shop = canvas.gameObject.AddComponent<EquipAndShopScreen>();
        shop.screens = new[] { Scenes.Child("Balls", canvas.transform), Scenes.Child("PowerUps", canvas.transform), Scenes.Child("Promos", canvas.transform) };
        var iap = new GameObject("IAPController").AddComponent<IAPController>();
        var balls = new GameObject("MegaBallShopController").AddComponent<MegaBallShopController>();
        balls.iap = iap;
        balls.content = Scenes.Child("Content", shop.screens[0].transform);
        balls.ballStorePrefab = Engine.Asset(BallModule);
        balls.velocityRange = new Vector2(-70, -50);
        balls.precisionRange = new Vector2(0.05f, 0.1f);
        var powerUps = new GameObject("PowerUpShopController").AddComponent<PowerUpShopController>();
        powerUps.iap = iap;
        powerUps.content = Scenes.Child("Content", shop.screens[1].transform);
        powerUps.powerupStorePrefab = Engine.Asset(PowerUpModule);
        var promos = new GameObject("PromoShopController").AddComponent<PromoShopController>();
        promos.iap = iap;
        promos.content = Scenes.Child("Content", shop.screens[2].transform);
        promos.loadingInfo = Scenes.Add<Text>("Loading", shop.screens[2].transform);
        promos.coinsText = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
        // Four promo layouts are supplied in this order. J25 finds them listed as NoColumn, Coins,
        // TwoColumns, ThreeColums.
        promos.promoStorePrefabs = new[] { Engine.Asset(() => PromoModule("Coins", 1)), Engine.Asset(() => PromoModule("TwoColumns", 2)), Engine.Asset(() => PromoModule("ThreeColums", 3)), Engine.Asset(() => PromoModule("NoColumn", 1)) };
    }
}
