/*
 * Scales scroll items by how far each lies horizontally from the viewport center. Awake finds the
 * items and sets carouselWidth the same way the fade controller does, and caches each item's
 * IImageController. While activateResizeDistance is on, each Update resizes the items within
 * range.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class ScrollItemsSizeController : MonoBehaviour
{
	public RectTransform[] items;
	public RectTransform center;

	public bool activateResizeDistance;
	public float minResizePorcentage;
	public float maxResizePorcentage;
	public bool useScreenLimit;
    public int resizeDistanceAdjustment;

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
			// Widths are truncated to int. A gap is added only for indexes 1 through Length-2, and
			// the total is then halved.
			carouselWidth += (int) items [i].sizeDelta.x;
			if(i != 0 && i < items.Length - 1)
			{
				var distanceBetweenItems = items [i].localPosition.x - items [i - 1].localPosition.x - (items [i - 1].sizeDelta.x / 2 +items [i].sizeDelta.x / 2);
				carouselWidth += (int) distanceBetweenItems;
			}
		}

		carouselWidth = carouselWidth / 2;
	}


	private void ResizeByDistance()
	{
		for (int i = 0; i < items.Length; i++) 
		{
			float dist = Mathf.Abs(center.transform.position.x - items[i].transform.position.x);
			// Here the adjustment is subtracted, where the fade controller adds it. Items at or
			// beyond this limit are not touched and keep their last size.
			if (dist < carouselWidth - resizeDistanceAdjustment) 
			{
				// With carouselWidth 175 and adjustment 25 the limit is 150. A distance of 75 with
				// max 1.2 gives 1.2 - 0.5 = 0.7. The result is clamped to [min, max] and rounded
				// to four decimals.
				float sizePorcentage = maxResizePorcentage - (dist / (carouselWidth - resizeDistanceAdjustment));
				sizePorcentage = Mathf.Clamp (sizePorcentage, minResizePorcentage, maxResizePorcentage);
				sizePorcentage = (float)Math.Round (sizePorcentage, 4);
				itemsImage [i].ChangeSizeFromImage (sizePorcentage);
			}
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
        if(activateResizeDistance)
        {
            ResizeByDistance();
        }
    }
}
