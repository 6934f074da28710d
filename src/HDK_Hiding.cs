/*
 * Tracks whether the player is hiding, and can fade the "icon_hiding" indicator in or out.
 */
using UnityEngine;

public class HDK_Hiding : MonoBehaviour {

	GameObject GUI_Indicator;

	public bool Hiding;

	void Start ()
	{
		GUI_Indicator = GameObject.Find("icon_hiding");
	}

	public void OnHide(bool withGUI)
	{
		Hiding = true;

		// Passing false changes only the flag, leaving the icon as it is.
		if(withGUI)
		{
			GUI_Indicator.GetComponent<HDK_UIFade>().FadeIn();
		}
	}

	public void OffHide(bool withGUI)
	{
		Hiding = false;

		if(withGUI)
		{
			GUI_Indicator.GetComponent<HDK_UIFade>().FadeOut();
		}
	}
}
