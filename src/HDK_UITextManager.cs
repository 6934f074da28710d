/*
 * Shows a message in the "itemInteraction" text for two seconds, then clears it; Start must find
 * that object first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HDK_UITextManager : MonoBehaviour {

	private Text mainText;

	// Use this for initialization
	void Start () {
        mainText = GameObject.Find("itemInteraction").GetComponent<Text>();
	}

    public void ShowTextInfo(string text)
    {
        // An earlier message's timer stops, so it does not clear the new one early.
        StopAllCoroutines();
        StartCoroutine(ShowText(text));
    }
    IEnumerator ShowText(string text)
    {
        mainText.text = text;
        // The wait uses scaled time, so a zero time scale holds the text.
        yield return new WaitForSeconds(2);
        mainText.text = null;
    }
}
