/*
 * Reveals a Text's string one character at a time. Prepare must run first to store the text and
 * blank it; AnimateText then appends one letter every letterPause seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextTyperView : MonoBehaviour {
    public float letterPause = 0.2f;

    private string message;
    private Text textComp;


    public void Prepare () {
        textComp = GetComponent<Text>();
        message = textComp.text;     
        textComp.text = string.Empty;
    }

    public void AnimateText () {
        StartCoroutine(TypeText());
    }

    private IEnumerator TypeText () {
        foreach (char letter in message.ToCharArray()) { 
            textComp.text += letter;            
            yield return new WaitForSeconds (letterPause);
        }
    }
}
