/*
 * Fills one store card for a power-up and connects its buttons to the store's callbacks. The coin
 * button always calls buyFunction. The optional real-money button shows its price and is enabled
 * only while the store is online. The use button is shown only when useOnStore is set, and stays
 * enabled only while the count is above zero; UpdateQuantity keeps that in step after a purchase
 * or use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PowerUpStoreModuleView : MonoBehaviour {
    public Image powerup;
    public Text title;
    public Text priceText;
    public Text quantity;
    public Text description;
    public Button buy;
    public Button use;
    public Button moneyBuy;

    public int powerupID;
    public int position;
    public int price;
    public string iconName;
    public string priInMoney;
    public int moneyPackage;

    /// <summary>
    /// Short arguments: icn is the icon name, b the icon texture, t the title, d the description,
    /// pri the coin price and q the owned count.
    /// </summary>
    public void SetModule(int id, int pos, string icn, Texture2D b, string t, string d, int pri, string priceInMoney, int quantityInMoney, int q, bool useOnStore, Action<PowerUpStoreModuleView> buyFunction, Action<PowerUpStoreModuleView> useFunction = null, Action<PowerUpStoreModuleView> buyWithMoneyFunction = null, bool isStoreOnline = true) {
        iconName = icn;
        powerupID = id;
        position = pos;
        price = pri;

        title.text = t;
        description.text = d;
        quantity.text = "x" + q.ToString();
        priceText.text = pri.ToString();
        powerup.sprite = Sprite.Create(b, new Rect(0f, 0f, b.width, b.height), new Vector2(0.5f, 1f));
        moneyPackage = quantityInMoney;

        buy.onClick.AddListener(() => {
            buyFunction(this);
        });

        if (moneyBuy != null) {
            // The label is found on a child named "Texto", so the button prefab must have one.
            moneyBuy.transform.FindChild("Texto").GetComponent<Text>().text = priceInMoney;
            priInMoney = priceInMoney;
            moneyBuy.interactable = isStoreOnline;
            moneyBuy.onClick.AddListener(() => {
                buyWithMoneyFunction(this);
            });
        }

        // Hidden by default; the interactable state is still set so it is correct if shown below.
        use.gameObject.SetActive(false);
        use.interactable = q > 0;

        if (useOnStore) {
            use.gameObject.SetActive(true);
            use.onClick.AddListener(() => {
                useFunction(this);
            });
        }
    }

    public void UpdateQuantity(int value) {
        quantity.text = "x" + value.ToString();
        use.interactable = value > 0;
        // The label pops to twice its local size over 0.3 seconds, then shrinks back over 0.2
        // seconds after a 0.3-second delay.
        iTween.ScaleTo(quantity.gameObject, iTween.Hash("time", 0.3f, "scale", new Vector3(2, 2, 2), "islocal", true));
        iTween.ScaleTo(quantity.gameObject, iTween.Hash("time", 0.2f, "scale", new Vector3(1, 1, 1), "islocal", true, "delay", 0.3f));
    }
}
