/*
 * Fades scroll items by how far each lies horizontally from the viewport center. Awake finds the
 * items the same way the center controller does. It then sets carouselWidth either from the canvas
 * reference width times its scale factor or from half the items' summed widths and gaps, and
 * caches each item's IImageController. While activateFadeDistance is on, each Update sets every
 * item's alpha.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class ScrollItemsFadeController : MonoBehaviour
{
	public RectTransform[] items;
	public RectTransform center;

	public bool activateFadeDistance;
	public float minFadeValue;
	public bool useScreenLimit;
    public int fadeDistanceAdjustment;

	private IImageController[] itemsImage;
	private float carouselWidth = 0f;

	private void AutoSetup()
	{
		var scroll = gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
		if (scroll != null)
		{
			var componetns = scroll.content.GetComponentsInChildren<RectTransform>();
			var buttonNameMatcher = "Item*";

			string pattern = buttonNameMatcher.Replace("*", ".");
			RectTransform[] list = null;
			for (int i = 0; i < componetns.Length; i++)
			{
				if (Regex.IsMatch(componetns[i].name, pattern, RegexOptions.IgnoreCase))
				{
					if (list == null)
					{
						list = new RectTransform[1];
						list[0] = componetns[i];
					}
					else
					{
						RectTransform[] tempList = new RectTransform[list.Length + 1];
						for (int j = 0; j < list.Length; j++)
						{
							tempList[j] = list[j];
						}
						tempList[list.Length] = componetns[i];
						list = tempList;
					}
				}
			}

			if (list != null)
			{
				items = list;
			}

			center = scroll.viewport;
		}
	}

	private void GetCorouselLength()
	{
		for(int i=0; i<items.Length; i++)
		{
			// Widths are truncated to int. A gap is added only for indexes 1 through Length-2.
			// Items 100 wide at x 0, 150 and 300 give 300 + 50 = 350, halved to 175.
			carouselWidth += (int) items [i].sizeDelta.x;
			if(i != 0 && i < items.Length - 1)
			{
				var distanceBetweenItems = items [i].localPosition.x - items [i - 1].localPosition.x - (items [i - 1].sizeDelta.x / 2 +items [i].sizeDelta.x / 2);
				carouselWidth += (int) distanceBetweenItems;
			}
		}

		carouselWidth = carouselWidth / 2;
	}


	private void FadeByDistance()
	{
		for (int i = 0; i < items.Length; i++) 
		{
			float dist = Mathf.Abs(center.transform.position.x - items[i].transform.position.x);
		    // With carouselWidth 175, an adjustment of 25 and a distance of 100, the fade is 1 -
		    // 100/200 = 0.5. An item at the center gets 1.
		    float fadeValue = 1 - (dist / (carouselWidth + fadeDistanceAdjustment));
			fadeValue = Mathf.Clamp (fadeValue, minFadeValue, 1f);
			// After clamping to [minFadeValue, 1], the value is rounded to two decimals.
			fadeValue = (float) Math.Round (fadeValue, 2);
			itemsImage [i].ChangeAlphaFromImage (fadeValue);
        }
	}

    void Awake()
    {
        AutoSetup();

		if (useScreenLimit) 
		{
			var screenLimiter = GameObject.FindObjectOfType<Canvas> ().GetComponent<UnityEngine.UI.CanvasScaler> ();
			// Uses the first Canvas found in the scene.
			carouselWidth = screenLimiter.referenceResolution.x * screenLimiter.scaleFactor;
		} 
		else 
		{
			GetCorouselLength ();
		}

		itemsImage = new IImageController[items.Length];
		for (int i = 0; i < items.Length; i++) 
		{
			itemsImage[i] = items [i].GetComponent<IImageController> ();
		}
    }

    void Update()
    {
        if(activateFadeDistance)
        {
            FadeByDistance();
        }
    }
}
