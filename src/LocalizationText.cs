/*
 * A Text component that fills itself from LocalizationController using localizationID and
 * parameters whenever it starts or is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : Text {

	public string localizationID = string.Empty;

	public string[] parameters;

	protected override void Start ()
	{
		base.Start ();
		LoadText ();
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		LoadText ();
	}

	public void LoadText(){
		// An empty ID leaves whatever text was set in the editor.
		if (localizationID != string.Empty) {
			try {
				text = LocalizationController.instance.Localize (localizationID, parameters);
			} catch (System.NullReferenceException) {
				Debug.Log ("LocalizationController Error: ID " + localizationID+" not found");
			}
		}
	}

}
