/*
 * Fills one promotion card bundling several items, with icons, counts, a title and an optional
 * real-money price. The hidden fields keep the promo's IDs, item types and counts, and the card
 * passes itself to its buy callbacks. The coin and money buttons are each optional. The money
 * button is enabled only while in-app purchases are active.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PromoModuleView : MonoBehaviour {
    public const string PREFTYPE_NO = "NoColumn";
    public const string PREFTYPE_COINS = "Coins";
    public const string PREFTYPE_TWOCOLUMNS = "TwoColumns";
    public const string PREFTYPE_THREECOLUMNS = "ThreeColums";
    public const string PREFTYPE_COINSANDCOLUMNS = "CoinsAndTwoColumns";

    public Image[] icons;
    public Text[] quantity;
    public Text title;
    public Text priceText;
    public Button buyWithCoins;
    public Button buyWithMoney;

    [HideInInspector]
    public int[] quantityValue;
    [HideInInspector]
    public int promoID;
    [HideInInspector]
    public string promoGPSID;
    [HideInInspector]
    public string[] itemsType;
    [HideInInspector]
    public int[] itemsID;

    /// <summary>
    /// prefType is not read here; "it" and itID become itemsType and itemsID, b holds the icons and
    /// quant the counts.
    /// </summary>
    public void SetModule(int id, string prefType, string[] it, int[] itID, Texture2D[] b, int[] quant, string t, string promoCode, string pri, Action<PromoModuleView> buyFunction, Action<PromoModuleView> buyIAPFunction, bool IAPIsActive) {
        promoID = id;
        promoGPSID = promoCode;
        title.text = t;
        if(priceText != null) {
            priceText.text = pri;    
        }
        quantityValue = quant;
        itemsType = it;
        itemsID = itID;

        if (b != null) {
            // Indexed by the length of b, so icons, quantity and quant must each have at least
            // that many entries.
            for (int i = 0; i < b.Length; i++) {
                icons[i].sprite = Sprite.Create(b[i], new Rect(0f, 0f, b[i].width, b[i].height), new Vector2(0.5f, 1f));
                // Counts below 2 show no label: 1 shows nothing and 3 shows "x3".
                quantity[i].text = quant[i] < 2 ? string.Empty : "x" + quant[i].ToString();
            }
        }

        if (buyWithCoins != null) {
            buyWithCoins.onClick.AddListener(() => {
                buyFunction(this);
            });
        }

        if (buyWithMoney != null) {
            buyWithMoney.interactable = IAPIsActive;
            buyWithMoney.onClick.AddListener(() => {
                buyIAPFunction(this);
            });
        }
    }
}
