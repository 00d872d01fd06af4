/*
 * Drives one ball entry in the store list. SetModule fills the texts, image and stat bars, and
 * wires the buy, money-buy and equip buttons to callbacks from the owner. A static field remembers
 * the entry whose ball matches GameSettings.currentBall. Equipping or buying another ball
 * refreshes that old entry first, then the new one.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class BallStoreModuleView : MonoBehaviour 
{
	/// <summary>
	/// Set by CheckIfIsEquipped on the entry that matches the current ball. The equip handler and
	/// BuyItem call it on the old entry, so one entry must already be marked before either runs.
	/// </summary>
	private static BallStoreModuleView _CURRENT_EQUIPPED;

	public Image ball;
	public Text title;
	public Text priceText;
	public Image barVelocity;
	public Image barPrecision;
	public Image barStamina;
	public Button buy;
	public Button moneyBuy;
	public Button equip;
	public Image equipped;

	public int ballID, position, price;
	public string iconName, priInMoney;

	private bool isStoreOnline;

	public void SetModule(int id, int pos, string icn, Texture2D b, string t, string d, int pri, string priceInMoney, float vel, float pre, float sta, Vector3 velRange, Vector3 preRange, Vector3 staRange, Action<BallStoreModuleView> buyFunction, Action<BallStoreModuleView> equipFunction, Action<BallStoreModuleView> buyWithMoneyFunction, bool isSO)
	{
		iconName = icn;
		isStoreOnline = isSO;
		ballID = id;
		position = pos;
		price = pri;
		title.text = t;
		priceText.text = pri > 0 ? pri.ToString() : LocalizationController.instance.Localize("button_free");
		ball.sprite = Sprite.Create(b, new Rect(0, 0, b.width, b.height), new Vector2(0.5f, 1f));

		// Velocity and precision map the value's place in its range (x to y) onto a width of
		// 100–300 px. For example, vel 5 in range 0–10 gives 0.5 and a width of 200. InverseLerp
		// clamps, so out-of-range values stop at the ends.
		float valueV = 100 + Mathf.InverseLerp(velRange.x, velRange.y, vel) * 200;
		barVelocity.rectTransform.sizeDelta = new Vector2(valueV, 25);

		float valueP = 100 + Mathf.InverseLerp(preRange.x, preRange.y, pre) * 200;
		barPrecision.rectTransform.sizeDelta = new Vector2(valueP, 25);

		// Stamina has no range and is scaled at 50 px per unit, so 3 gives 150.
		float valueS = sta * 50;
		barStamina.rectTransform.sizeDelta = new Vector2(valueS, 25);

		// Equipped state is set first. CheckIfNeedBuy then turns equip off for balls that are not
		// in buyedBalls.
		CheckIfIsEquipped();
		CheckIfNeedBuy();
		
		buy.onClick.AddListener(() => 
		{
			buyFunction(this);
		});
		
		if(moneyBuy != null)
		{
			moneyBuy.transform.FindChild("Texto").GetComponent<Text>().text = priceInMoney;
			priInMoney = priceInMoney;
			moneyBuy.onClick.AddListener(() => 
			{
				buyWithMoneyFunction(this);
			});
		}
		
		equip.onClick.AddListener(() => 
		{
			GameSettings.currentBall = ballID;
			_CURRENT_EQUIPPED.CheckIfIsEquipped();
			CheckIfIsEquipped();
			equipFunction(this);
		});
	}

	/// <summary>
	/// Marks a purchased entry by disabling its buy buttons and making its ball current. The
	/// previous entry is refreshed before this one.
	/// </summary>
	public void BuyItem()
	{
		buy.interactable = false;
		if(moneyBuy != null)
		{
			moneyBuy.interactable = false;
		}
		GameSettings.currentBall = ballID;
		_CURRENT_EQUIPPED.CheckIfIsEquipped();
		CheckIfIsEquipped();
	}

	public void CheckIfIsEquipped()
	{
		if(GameSettings.currentBall == ballID)
		{
			equip.gameObject.SetActive(false);
			equip.interactable = false;
			equipped.gameObject.SetActive(true);
			_CURRENT_EQUIPPED = this;
		}
		else
		{
			equip.gameObject.SetActive(true);
			equip.interactable = true;
			equipped.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A ball found in buyedBalls only has its buy buttons disabled. Otherwise buy is shown,
	/// money-buy follows the online flag, and equip and the equipped badge are turned off.
	/// </summary>
	public void CheckIfNeedBuy()
	{
		for(int i = 0; i < GameSettings.buyedBalls.Count; i++)
		{
			if(ballID == GameSettings.buyedBalls[i])
			{
				buy.interactable = false;
				if(moneyBuy != null)
				{
					moneyBuy.interactable = false;
				}
				return;
			}
		}
		buy.gameObject.SetActive(true);
		if(moneyBuy != null)
		{
			moneyBuy.interactable = isStoreOnline;
		}
		equip.interactable = false;
		equipped.gameObject.SetActive(false);
	}
}
