/*
 * Tints the Text and Image children of a Button with its normal or disabled color. It polls
 * interactable each frame and recolors only when the value changes.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(Button))]
public class ChildButtonView : MonoBehaviour 
{
	private bool _lastInteractive;
	private Button _parentButton;

	void Start () 
	{
		_parentButton = GetComponent<Button>();
		// Because this starts at true, a button that begins enabled keeps its children's own
		// colors until its state first changes.
		_lastInteractive = true;
	}
	
	void Update () 
	{
		if(_lastInteractive != _parentButton.interactable)
		{
			_lastInteractive = _parentButton.interactable;
			Component comp;
			
			for(int i = 0; i < _parentButton.transform.childCount; i++)
			{
				// A child that has a Text is colored as text, and only a child without one is
				// checked for an Image. Only direct children are visited.
				comp = _parentButton.transform.GetChild(i).GetComponent<Text>();
				if(comp != null)
				{
					(comp as Text).color = !_lastInteractive ? _parentButton.colors.disabledColor : _parentButton.colors.normalColor;
				}
				else
				{
					comp = _parentButton.transform.GetChild(i).GetComponent<Image>();
					if(comp != null)
					{
						(comp as Image).color = !_lastInteractive ? _parentButton.colors.disabledColor : _parentButton.colors.normalColor;
					}
				}
			}
		}
	}
}
