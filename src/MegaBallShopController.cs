/*
 * Builds the mega-ball store list and handles its purchase and equip actions. LoadData clears the
 * content container and reads the ball records. For each active ball it loads the icon texture
 * from an asset bundle, instantiates a module and wires the three click callbacks. It then sorts
 * the modules by position and stacks them downward. OnClickBuy spends in-game currency, while
 * OnClickMoneyBuy goes through the IAP controller and applies the purchase only in its success
 * callback. Both add the ball id to GameSettings.buyedBalls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

using LitJson;

using AssetBundles;

public class MegaBallShopController : MonoBehaviour
{
    public IAPController iap;

    public GameObject content;
    public GameObject ballStorePrefab;

    public Vector2 velocityRange;
    public Vector2 precisionRange;
    public Vector2 staminaRange;

    /// <summary>
    /// Vertical gap placed below each module, used both when stacking modules and when summing the
    /// content height.
    /// </summary>
    public float heightDiference = 10;

    /// <summary>
    /// Running total of module heights plus gaps; reset on every LoadData and then written as the
    /// content height.
    /// </summary>
    private float _imageHeight = 0;
    /// <summary>
    /// Ball records as loaded; each module receives its index i into this array as its ball id.
    /// </summary>
    private JsonData[] _balls;

    IEnumerator Start () 
    {
        yield return StartCoroutine(LoadData());
    }

    /// <summary>
    /// Carrega os dados das bolas na loja a partir do serviço de 
    /// persistência.
    /// </summary>
    public IEnumerator LoadData()
    {
        // Resetting the height and removing old children lets LoadData rebuild the list without
        // stacking onto a previous one.
        _imageHeight = 0;
        foreach (Transform child in content.transform)
        {
            Destroy(child.gameObject);
        }

        _balls = PersistenceController.instance.LoadMetaData("metaDataLBVA_Balls");

        List<BallStoreModuleView> modules = new List<BallStoreModuleView>();
        for (int i = 0; i < _balls.Length; i++)
        {
            // Records whose "active" field parses as false are skipped; a value that is not a
            // boolean string makes bool.Parse throw.
            if(!bool.Parse(_balls[i]["active"].ToString())) continue;

            string assetName = _balls[i]["iconName"].ToString();

            var ballrequest = AssetBundleManager.LoadAssetAsync("balls-bundle", assetName, typeof(Texture2D));
            // A null request skips this ball entirely, so no module is created for it.
            if (ballrequest == null)
                continue;
            // Waits for the texture before building the module, so icons load one ball after
            // another.
            yield return StartCoroutine(ballrequest);

            BallStoreModuleView module = Instantiate(ballStorePrefab).GetComponent<BallStoreModuleView>();

            // Numeric fields are parsed from their JSON string form; the IAP initialized state is
            // captured once, when the module is built.
            module.SetModule(
                i,
                int.Parse(_balls[i]["position"].ToString()),
                _balls[i]["iconName"].ToString(), 
                ballrequest.GetAsset<Texture2D>(),
                LocalizationController.instance.Localize(_balls[i]["localizationNameID"].ToString()), 
                LocalizationController.instance.Localize(_balls[i]["localizationDescriptionID"].ToString()), 
                int.Parse(_balls[i]["preco"].ToString()),
                "$9,99",
                int.Parse(_balls[i]["velocidade"].ToString()),
                float.Parse(_balls[i]["precisao"].ToString()),
                float.Parse(_balls[i]["estamina"].ToString()),
                velocityRange,
                precisionRange,
                staminaRange,
                OnClickBuy,
                OnClickEquip,
                OnClickMoneyBuy,
                iap.IsInitialized()
                
            );

            modules.Add(module);
        }

        // Display order follows each record's "position" field, not its order in the array.
        modules.Sort((x, y) => x.position.CompareTo(y.position));

        for (int i = 0; i < modules.Count; i++)
        {
            _imageHeight += modules[i].GetComponent<RectTransform>().rect.height + heightDiference;

            // The first module parented keeps the prefab's anchored position. Each later one goes
            // below the current last child: a last child at y 0 with height 100 and gap 10 puts
            // the next at y -110.
            if (content.transform.childCount > 0)
            {
                Transform lastTransf = content.transform.GetChild(content.transform.childCount - 1);
                RectTransform last = lastTransf.GetComponent<RectTransform>();
                Vector2 pos = last.anchoredPosition;
                pos.y -= (last.rect.height + heightDiference);

                modules[i].GetComponent<RectTransform>().anchoredPosition  = pos;
            }

            // Parenting after positioning makes this module the last child that the next iteration
            // measures from.
            modules[i].transform.SetParent(content.transform, false);
        }

        // Three modules 100 high with gap 10 give a content height of 330; the content is then
        // moved back to the top.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _imageHeight);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void OnClickBuy(BallStoreModuleView info)
    {
        // Currency equal to the price is enough to buy.
        if (GameSettings.currency < info.price)
        {
            AlertScreen.Alert(this, LocalizationController.instance.Localize("buy_no_money_title"), LocalizationController.instance.Localize("buy_no_money_no_iap_description"));
            return;
        }
        else
        {
            GameSettings.currency -= info.price;
            info.BuyItem();

            GameSettings.buyedBalls.Add(info.ballID);

            MusicController.instance.PlaySound("moneyBuy");
            PlayerStatusScreen.UpdatePlayerInfo();

            Analytics.CustomEvent("BuyMegaBallInStore", new Dictionary<string, object>()
            {
                { "ball", info.ballID },
                { "cost", info.price }
            });
        }
    }

    public void OnClickMoneyBuy(BallStoreModuleView info)
    {
        // The icon name doubles as the product id; no currency is spent, and the delegate's steps
        // run only when the IAP controller invokes it.
        iap.BuyProductID(info.iconName, delegate(string id) {
            info.BuyItem();
            GameSettings.buyedBalls.Add(info.ballID);
            MusicController.instance.PlaySound("moneyBuy");
            PlayerStatusScreen.UpdatePlayerInfo();

            GameSettings.haveBuyedSomething = true;
            return;
        });
    }

    public void OnClickEquip(BallStoreModuleView info)
    {
        Debug.Log(info.ballID);
        MusicController.instance.PlaySound("Ok");

        // Sends an analytics event with the ball id; this method changes no stored settings.
        Analytics.CustomEvent("EquipMegaBallInStore", new Dictionary<string, object>()
        {
            { "ball", info.ballID }
        });
    }
}
