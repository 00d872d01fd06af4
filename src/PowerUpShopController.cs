/*
 * Builds the power-up shop list from power-up metadata stored in PlayerPrefs and handles buying
 * with in-game currency, buying through in-app purchase, and using power-ups. LoadData clears the
 * container, creates one module for each active entry whose shop icon loads from the asset bundle,
 * sorts the modules by position and stacks them vertically. Each module receives the three click
 * handlers, which change GameSettings.buyedPowerUps at the entry's index in the metadata array, so
 * that array and buyedPowerUps must share their order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

public class PowerUpShopController : MonoBehaviour {
    public IAPController iap;
    public GameObject content;
    public GameObject powerupStorePrefab;
    public float heightDiference = 10f;

    private float _imageHeight;

    private JsonData[] _powerups;

    IEnumerator Start() {
        yield return StartCoroutine(LoadData());
    }

    public IEnumerator LoadData() {
        _imageHeight = 0;

        // Old modules are removed before rebuilding, so calling LoadData again does not duplicate
        // entries.
        foreach (Transform child in content.transform) Destroy(child.gameObject);

        _powerups = PersistenceController.instance.LoadMetaData("metaDataLBVA_PowerUps");

        List<PowerUpStoreModuleView> modules = new List<PowerUpStoreModuleView>();
        
        for (int i = 0; i < _powerups.Length; i++) {
            // Inactive entries are skipped, but i is still passed as the module's ID, which keeps
            // IDs aligned with _powerups and buyedPowerUps.
            if (!bool.Parse(_powerups[i]["active"].ToString())) continue;

            var iconName = _powerups[i]["iconNameShop"].ToString();


            var iconRequest = AssetBundles.AssetBundleManager.LoadAssetAsync("powerups-bundle", iconName, typeof(Texture2D));
            // If the icon cannot be requested, the entry is silently left out of the shop.
            if (iconRequest == null) continue;

            yield return StartCoroutine(iconRequest);


            PowerUpStoreModuleView module = Instantiate(powerupStorePrefab).GetComponent<PowerUpStoreModuleView>();
            
            // The entry's iconName is also the product ID that OnClickMoneyBuy sends to the IAP
            // controller.
            module.SetModule(
                i,
                int.Parse(_powerups[i]["position"].ToString()),
                _powerups[i]["iconName"].ToString(),
                iconRequest.GetAsset<Texture2D>(),
                LocalizationController.instance.Localize(_powerups[i]["localizationNameID"].ToString()),
                LocalizationController.instance.Localize(_powerups[i]["localizationDescriptionID"].ToString()),
                int.Parse(_powerups[i]["preco"].ToString()),
                "$9,99",
                int.Parse(_powerups[i]["moneyPackage"].ToString()),
                GameSettings.buyedPowerUps[i],
                bool.Parse(_powerups[i]["canUseOnStore"].ToString()),
                OnClickBuy,
                OnClickUse,
                OnClickMoneyBuy,
                iap.IsInitialized()
            );


            modules.Add(module);
        }

        modules.Sort(delegate (PowerUpStoreModuleView x, PowerUpStoreModuleView y) {
            return x.position.CompareTo(y.position);
        });

        // The first module keeps the prefab's position. Each later one goes below the container's
        // last child: with the last at y = 0, height 200 and a gap of 10, the next sits at y =
        // -210. _imageHeight sums height plus gap to size the content.
        for(int i = 0; i < modules.Count; i++) {
            _imageHeight += (modules[i].GetComponent<RectTransform>().rect.height + heightDiference);

            if (content.transform.childCount > 0) {
                var lastTransf = content.transform.GetChild(content.transform.childCount - 1);

                var last = lastTransf.GetComponent<RectTransform>();
                Vector2 pos = last.anchoredPosition;
                pos.y = pos.y - ((last.rect.height) + heightDiference);
                modules[i].GetComponent<RectTransform>().anchoredPosition = pos;
            }
            modules[i].transform.SetParent(content.transform, false);
        }

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _imageHeight);
        // Resets the scroll content to the top after each rebuild.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void OnClickBuy(PowerUpStoreModuleView info) {
        // Requires currency of at least the price; when it is short, the player only sees an alert
        // and nothing changes.
        if (GameSettings.currency < info.price) {
            AlertScreen.Alert(this, LocalizationController.instance.Localize("buy_no_money_title"), LocalizationController.instance.Localize("buy_no_money_no_iap_description"), 0);
            return;
        }

        GameSettings.currency -= info.price;

        MusicController.instance.PlaySound("moneyBuy");

        GameSettings.buyedPowerUps[info.powerupID]++;
        info.UpdateQuantity(GameSettings.buyedPowerUps[info.powerupID]);
        PlayerStatusScreen.UpdatePlayerInfo();

        Analytics.CustomEvent("BuyPowerUpInStore", new Dictionary<string, object>
        {
                { "powerUp", info.powerupID },
                { "cost", info.price }
        });
    }

    public void OnClickMoneyBuy(PowerUpStoreModuleView info) {
        // The credit runs only in the purchase callback. It adds a whole package, so a count of 2
        // with moneyPackage 5 becomes 7.
        iap.BuyProductID(info.iconName, id => {
            MusicController.instance.PlaySound("moneyBuy");

            GameSettings.buyedPowerUps[info.powerupID] += info.moneyPackage;
            info.UpdateQuantity(GameSettings.buyedPowerUps[info.powerupID]);
            PlayerStatusScreen.UpdatePlayerInfo();

            GameSettings.haveBuyedSomething = true;
        });
    }

    public void OnClickUse(PowerUpStoreModuleView info) {
        // At least one owned unit is required; the count is decreased before the effect is
        // applied.
        if (GameSettings.buyedPowerUps[info.powerupID] <= 0) {
            AlertScreen.Alert(this, LocalizationController.instance.Localize("powerups_using_no_title"), LocalizationController.instance.Localize("powerups_using_no_description"), AlertScreen.ALERT_OK);
            return;
        }

        MusicController.instance.PlaySound("PowerUp_stamina");

        GameSettings.buyedPowerUps[info.powerupID]--;
        info.UpdateQuantity(GameSettings.buyedPowerUps[info.powerupID]);
        PlayerStatusScreen.UpdatePlayerInfo();

        // Only the three stamina entries have an effect here: they add the entry's value to
        // stamina, so 40 plus 30 becomes 70, with no cap in this code. Any other power-up is only
        // consumed.
        switch (_powerups[info.powerupID]["iconName"].ToString()) {
            case "stamina_x1":
            case "stamina_x2":
            case "stamina_x3":
                GameSettings.stamina += float.Parse(_powerups[info.powerupID]["value"].ToString());
                PlayerStatusScreen.UpdatePlayerInfo();
                break;
        }

        Analytics.CustomEvent("UsingPowerUpInStore", new Dictionary<string, object>
        {
                { "powerUp", info.powerupID }
        });
    }
}
