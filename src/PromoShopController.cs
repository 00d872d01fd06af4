/*
 * Builds the promotion store list from coin metadata once the IAP controller is ready, and grants
 * a promotion's contents when it is bought. Start waits up to eight seconds of fixed time for IAP
 * initialization, then starts one configuration coroutine per entry chosen by prefabType. Each
 * coroutine instantiates a PromoModuleView, fills it and stacks it below the previous module in
 * content. OnClickBuy and OnClickIAPBuy warn when an offered ball is already owned, and both end
 * in BuyItem, which updates GameSettings and reloads the other shops.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using AssetBundles;
using UnityEngine.Purchasing;

public class PromoShopController : MonoBehaviour {
	public GameObject[] promoStorePrefabs;
	public GameObject content;
	public UnityEngine.UI.Text loadingInfo;
	public Texture2D[] coinsText;
	/// <summary>
	/// Vertical gap between stacked modules, also added to the content height for each module.
	/// </summary>
	public float _imageHeight = 10;
	public IAPController iap;
    /// <summary>
    /// Running total of module heights plus gaps, used as the content's height.
    /// </summary>
    private float _contentHeight;
    private JsonData[] _promos;
	private JsonData[] _bolas;
	private JsonData[] _powerups;

	IEnumerator Start () {
        _promos = PersistenceController.instance.LoadMetaData("metaDataLBVA_Coins");
		_bolas = PersistenceController.instance.LoadMetaData("metaDataLBVA_Balls");
		_powerups = PersistenceController.instance.LoadMetaData("metaDataLBVA_PowerUps");
		_contentHeight = 0;
		float initialTime = Time.fixedTime;
		// The wait ends on IAP initialization or once eight seconds of fixed time have passed
		// since Start began.
		yield return new WaitUntil (()=>{
			return iap.IsInitialized() || Time.fixedTime > initialTime + 8;
		});
		if (!iap.IsInitialized ()) {
			loadingInfo.text = LocalizationController.instance.Localize("promotion_loading_inapp_fail");
		} else {
			Destroy (loadingInfo.gameObject);
			// Entries with any other prefabType are skipped; Coins and NoColumn modules are placed
			// during this loop, but column modules only after their asset loads, so on-screen
			// order can differ from entry order.
			for (int i = 0; i < _promos.Length; i++) {
				switch(_promos[i]["prefabType"].ToString()) {
				case "NoColumn":
					StartCoroutine (ConfigNoModule (i));
					break;
				case "Coins":
					StartCoroutine (ConfigCoinsModule (i));
					break;
				case "TwoColumns":
					StartCoroutine (ConfigColumnsModule (i, 2));
					break;
				case "ThreeColums":
					StartCoroutine (ConfigColumnsModule (i, 3));
					break;
				}
			}
		}

        yield return null;
	}

	public IEnumerator ConfigNoModule(int promoID){
		// promoStorePrefabs index 3 is the no-column layout, 0 the coins layout, and 1 or 2 the
		// two- and three-column layouts (columns - 1).
		PromoModuleView module = Instantiate(promoStorePrefabs[3]).GetComponent<PromoModuleView>();
		// Passes only the entry's text for the current language, with no buy callbacks.
		module.SetModule (0, "Coins", new string[]{string.Empty}, new int[1], null, new int[1], _promos [promoID] [LocalizationController.instance.language].ToString(),string.Empty,string.Empty,null,null,iap.IsInitialized());
		AllocateLastPosition (module);
		yield return null;
	}

	public IEnumerator ConfigCoinsModule(int promoID){
		PromoModuleView module = Instantiate(promoStorePrefabs[0]).GetComponent<PromoModuleView>();
		// A fixed default pair, replaced by the IAP product info for promoCode when IAP is
		// initialized; element 0 is what SetModule receives after the promo code.
		string[] promoStoreData = {"$9,99",_promos [promoID] [LocalizationController.instance.language].ToString()};
		if (iap.IsInitialized ()) {
			promoStoreData = iap.GetProductInfo(_promos[promoID]["promoCode"].ToString());
		}
		Texture2D coinTex;
		// Chooses the coin picture by quantity: 10000 or more uses coinsText[0], 5000 to 9999 uses
		// [1] and less uses [2], so 7500 gives [1].
		if (int.Parse (_promos [promoID] ["coinsQuantity"].ToString ()) >= 10000) {
			coinTex = coinsText [0];
		} else if (int.Parse (_promos [promoID] ["coinsQuantity"].ToString ()) >= 5000) {
			coinTex = coinsText [1];
		} else {
			coinTex = coinsText [2];
		}
		module.SetModule (promoID, "Coins", new string[]{"Moedas"}, new int[1], new Texture2D[]{coinTex}, new int[]{int.Parse (_promos [promoID] ["coinsQuantity"].ToString ())},_promos [promoID] [LocalizationController.instance.language].ToString(),_promos [promoID] ["promoCode"].ToString(),promoStoreData[0],OnClickBuy,OnClickIAPBuy,iap.IsInitialized());
		AllocateLastPosition (module);
		yield return null;
	}
	public IEnumerator ConfigColumnsModule(int promoID, int columns = 2){
		if (columns != 2 && columns != 3) {
			Debug.LogError ("ConfigColumnsModule accept only two or three columns");
			yield return null;
		}
		PromoModuleView module = Instantiate (promoStorePrefabs [columns - 1]).GetComponent<PromoModuleView> ();
		string[] promoStoreData = { "$9,99", _promos[promoID][LocalizationController.instance.language].ToString() };
		if (iap.IsInitialized ()) {
			promoStoreData = iap.GetProductInfo (_promos [promoID] ["promoCode"].ToString ());
		}
		Texture2D[] itemTex = new Texture2D[columns];
		int[] quantity = new int[columns];
		string[] itemsType = new string[columns];
		int[] itemsID = new int[columns];
		for (int i = 1; i <= columns; i++) {
			// Column i reads the keys quantity i and itemID i, e.g. quantity1 and itemID1 for the
			// first column.
			quantity [i - 1] = int.Parse (_promos [promoID] ["quantity" + i].ToString ());
			string itemID = _promos [promoID] ["itemID" + i].ToString ();
			string tipoName = itemsType [i - 1] = itemID.Split (',') [0];
			// itemID has the form "type,number"; the number minus 2 indexes the balls or power-ups
			// list, so "Bolas,5" gives _bolas[3].
			int tipoID = int.Parse (itemID.Split (',') [1])-2;

			string bundle;
			string asset;
			JsonData info;
			if (tipoName == "Bolas") {
				bundle = "balls-bundle";
				asset = _bolas [tipoID] ["iconName"].ToString ();
				info = _bolas [tipoID];
			} else {
				// Any type other than Bolas is read from the power-ups list, using its
				// iconNameShop.
				bundle = "powerups-bundle";
				asset = _powerups [tipoID] ["iconNameShop"].ToString ();
				info = _powerups [tipoID];
			}

			AssetBundleLoadAssetOperation requestI = AssetBundleManager.LoadAssetAsync(bundle, asset, typeof(Texture2D));
			if (requestI == null)
				yield break;
			// Waits for each texture to load from the asset bundle, so the columns load one after
			// another.
			yield return StartCoroutine(requestI);

			itemTex [i - 1] = requestI.GetAsset<Texture2D>();
			itemsID[i-1] = tipoID;
		}

		// Passes promoStoreData[1] as the text, which is the IAP info when IAP is initialized; the
		// coins module always passes the localized entry text.
		module.SetModule (promoID, columns == 2 ? "TwoColumns" : "ThreeColums", itemsType, itemsID, itemTex, quantity, promoStoreData[1], _promos [promoID] ["promoCode"].ToString (), promoStoreData [0], OnClickBuy,OnClickIAPBuy,iap.IsInitialized());
		AllocateLastPosition (module);
	}

	void AllocateLastPosition(PromoModuleView module){
		// The first module keeps its prefab position; each later one goes below the last child by
		// that child's height plus _imageHeight, e.g. last at y -200, height 300, gap 10 gives
		// -510.
		if (content.transform.childCount > 0) {
			Transform lastChild = content.transform.GetChild (content.transform.childCount-1);
			RectTransform lastRect = lastChild.GetComponent<RectTransform> ();
			Vector2 lastPos = lastRect.anchoredPosition;
			lastPos.y -= (lastRect.rect.height + _imageHeight);
			module.GetComponent<RectTransform> ().anchoredPosition = lastPos;
		}
		// SetParent with false keeps the anchored position set above rather than preserving world
		// position.
		module.transform.SetParent (content.transform, false);
		_contentHeight += module.GetComponent<RectTransform>().rect.height + _imageHeight;
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, _contentHeight);
		content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}

	public void OnClickBuy(PromoModuleView info) {
		bool warning = false;
		// Warns if any offered ball ID is already in buyedBalls; power-up and coin items never
		// trigger the warning.
		for (int i = 0; i < info.itemsType.Length; i++) {
			if (GameSettings.buyedBalls.Contains (info.itemsID [i]) && info.itemsType [i] == "Bolas") {
				warning = true;
			}
		}

		if (warning) {
			// BuyItem is passed only as an alert callback here, so nothing is granted unless the
			// alert calls it.
			AlertScreen.Alert(this, LocalizationController.instance.Localize("warning_buying_same_item_title"),LocalizationController.instance.Localize("warning_buying_same_item_description"), 1, null, ()=>{
				BuyItem(info);
			}, null);
		} else {
			BuyItem (info);
		}
	}

	/// <summary>
	/// Same check as OnClickBuy, but items are granted only in the callback that iap.BuyProductID
	/// runs for the module's promoGPSID.
	/// </summary>
	public void OnClickIAPBuy(PromoModuleView info) {
		bool warning = false;
		for (int i = 0; i < info.itemsType.Length; i++) {
			if (GameSettings.buyedBalls.Contains (info.itemsID [i]) && info.itemsType [i] == "Bolas") {
				warning = true;
			}
		}

		if (warning) {
			AlertScreen.Alert(this, LocalizationController.instance.Localize("warning_buying_same_item_title"),LocalizationController.instance.Localize("warning_buying_same_item_description"), 1, null, ()=>{
				iap.BuyProductID(info.promoGPSID, (id)=>{
					BuyItem(info);
				});
			}, null);
		} else {
			iap.BuyProductID(info.promoGPSID, (id)=>{
				BuyItem(info);
			});
		}
	}

	void BuyItem(PromoModuleView info) {
		// Grants each item by type: Bolas adds the ball ID, PowerUps adds the quantity to that
		// power-up's count, Moedas adds it to currency; any other type is ignored.
		for (int i = 0; i < info.itemsType.Length; i++) {
			switch (info.itemsType [i]) {
			case "Bolas":
				GameSettings.buyedBalls.Add (info.itemsID [i]);
				break;
			case "PowerUps":
				GameSettings.buyedPowerUps [info.itemsID [i]] += info.quantityValue [i];
				break;
			case "Moedas":
				GameSettings.currency += info.quantityValue [i];
				break;
			}
		}
		// Reloads the power-up and mega-ball shops, found by object name, so they show the new
		// stock.
		StartCoroutine(GameObject.Find ("PowerUpShopController").GetComponent<PowerUpShopController> ().LoadData ());
		StartCoroutine(GameObject.Find ("MegaBallShopController").GetComponent<MegaBallShopController> ().LoadData ());
		GameSettings.haveBuyedSomething = true;
		PlayerStatusScreen.UpdatePlayerInfo ();
		MusicController.instance.PlaySound ("moneyBuy", false);
	}
}
