/*
 * Fades a UI element in or out: the alpha of its CanvasGroup, or else of its Graphic. Setting
 * TextIn (or calling FadeIn) shows the object and raises the alpha to 1; TextOut (or FadeOut)
 * lowers it to 0. Each flag clears itself when its fade is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class HDK_UIFade : MonoBehaviour {

	// Alpha change per second.
	public float fadeSpeed = 1f;

	private bool textIn;
	private bool textOut;

	public bool TextIn
	{
		get { return textIn; }
		set
		{
			textIn = value;

			// An object that is hidden cannot fade in, so it is shown first.
			if(value)
			{
				textOut = false;
				gameObject.SetActive(true);
			}
		}
	}

	public bool TextOut
	{
		get { return textOut; }
		set
		{
			textOut = value;

			if(value)
				textIn = false;
		}
	}

	public void FadeIn()
	{
		TextIn = true;
	}

	public void FadeOut()
	{
		TextOut = true;
	}

	void Update ()
	{
		if(!textIn && !textOut)
			return;

		float target = textIn ? 1f : 0f;
		float alpha = Mathf.MoveTowards(GetAlpha(), target, fadeSpeed * Time.deltaTime);
		SetAlpha(alpha);

		if(alpha == target)
		{
			textIn = false;
			textOut = false;
		}
	}

	private float GetAlpha()
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if(group != null)
			return group.alpha;

		Graphic graphic = GetComponent<Graphic>();
		if(graphic != null)
			return graphic.color.a;

		return 0f;
	}

	private void SetAlpha(float alpha)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if(group != null)
		{
			group.alpha = alpha;
			return;
		}

		Graphic graphic = GetComponent<Graphic>();
		if(graphic != null)
		{
			Color color = graphic.color;
			color.a = alpha;
			graphic.color = color;
		}
	}
}
