/*
 * Shows one power-up that can be picked for a level, with its icon, title and remaining count.
 * SetModule wires the toggle so a change is forwarded to the supplied action only while the count
 * is above zero. RemoveQuantity and AddQuantity change the count and pulse the icon and label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PowerUpSelectionModuleView : MonoBehaviour {
    public Image powerup;
    public Text title;
    public Text quantity;
    public Toggle toggle;

    public int powerupID;

    private int _quantity;

    public void SetModule(int id, Texture2D icon, string titleText, int count, Action<PowerUpSelectionModuleView, bool> action) {
        powerupID = id;
        title.text = titleText;
        quantity.text = "x" + count;
        _quantity = count;
        // A pivot of (0.5, 1) anchors the sprite at its top center.
        powerup.sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 1f));

        // With a count of zero or less the change is not forwarded; the label pulses and the back
        // sound plays.
        toggle.onValueChanged.AddListener((value) => {
            if (_quantity <= 0) {
                iTween.ScaleFrom(quantity.gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
                MusicController.instance.PlaySound("Back");
            } else {
                action(this, value);
            }
        });
    }

    /// <summary>
    /// No bounds check is made; removing 2 from 1 shows "x-1".
    /// </summary>
    public void RemoveQuantity(int val) {
        _quantity -= val;
        quantity.text = "x" + _quantity;

        iTween.ScaleFrom(powerup.gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
        iTween.ScaleFrom(quantity.gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
    }

    public void AddQuantity(int val) {
        _quantity += val;
        quantity.text = "x" + _quantity;

        iTween.ScaleFrom(powerup.gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
        iTween.ScaleFrom(quantity.gameObject, iTween.Hash("time", 0.4f, "x", 1.3f, "y", 1.3f));
    }
}
