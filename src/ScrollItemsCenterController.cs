/*
 * Keeps a horizontal scroll view centered on one item. Awake finds the items under the ScrollRect
 * content and uses the viewport as the center and the content as the panel. While
 * activateCenterItem is on, each Update moves the panel by the signed offset of the closest item
 * unless a drag is under way. If SetButtonInCenter has asked for an index, Update moves toward
 * that item instead, even while dragging, until its offset reads 0, and then clears the request.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ScrollItemsCenterController : MonoBehaviour
{
	public RectTransform[] items;
	public RectTransform panel;
	public RectTransform center;

	public bool activateCenterItem;
	public bool activateLerp;
    public float force;

	private bool dragging = false;
	private bool requestedLerp = false;
	private int requestedIndexToMove = -1;

    public void StartDrag()
    {
        dragging = true;
    }
    public void EndDrag()
    {
        dragging = false;
    }

    public void SetButtonInCenter(bool lerp, int itemIndex)
	{
		requestedLerp = lerp;
		requestedIndexToMove = itemIndex;
	}

	private void AutoSetup()
	{
		var scroll = gameObject.GetComponent<UnityEngine.UI.ScrollRect> ();
		if (scroll != null) 
		{
			var componetns = scroll.content.GetComponentsInChildren<RectTransform> ();
			var buttonNameMatcher = "Item*";

			// "Item*" becomes the regex "Item.", unanchored and case-insensitive. "Item1" and
			// "MenuItemA" match; a name that is only "Item" does not. The search covers the
			// content and all its descendants in hierarchy order.
			string pattern = buttonNameMatcher.Replace("*", ".");
			RectTransform[] list = null;
			for(int i=0; i<componetns.Length; i++)
			{
				if (Regex.IsMatch(componetns[i].name, pattern, RegexOptions.IgnoreCase)) 
				{
					if (list == null) 
					{
						list = new RectTransform[1];
						list [0] = componetns [i];
					} 
					else 
					{
						// The array grows by one per match, keeping the earlier order.
						RectTransform[] tempList = new RectTransform[list.Length + 1];
						for (int j = 0; j < list.Length; j++) 
						{
							tempList [j] = list [j];
						}
						tempList [list.Length] = componetns [i];
						list = tempList;
					}
				}
			}

			if (list != null) 
			{
				// If nothing matches, the inspector's items are kept.
				items = list;
			}

			center = scroll.viewport;
			panel = scroll.content.GetComponent<RectTransform> ();
		}
	}

	private int GetItemDistanceToCenter(int itemIndex)
	{
		// The result is truncated to int, so offsets under one unit read as 0. It is positive when
		// the item is right of center.
		return (int)(items[itemIndex].position.x - center.transform.position.x);
	}

	private int GetDistanceOfCloserItemToCenter()
	{
		var distanceOfCloserItemToCenter = -1;

		for (int i = 0; i < items.Length; i++) 
		{
			int itemDistance = GetItemDistanceToCenter (i);
			if (i == 0) 
			{
				distanceOfCloserItemToCenter = itemDistance;
			} 
			else
			{
				// Strict comparison keeps the earlier item when two are equally close, and the
				// sign is kept so the panel moves the right way.
				if (Mathf.Abs (distanceOfCloserItemToCenter) > Mathf.Abs (itemDistance)) 
				{
					distanceOfCloserItemToCenter = itemDistance;
				}
			}
		}

		return distanceOfCloserItemToCenter;
	}

	private void CenterButtonPosition(bool lerp, int distance)
	{
		float x;
		if (lerp) 
		{
			// With force 0.2 and distance 100, the panel moves 20 units this frame. The result is
			// not truncated, so a step under one unit still moves the panel until the distance reads 0.
			x = Mathf.Lerp (panel.anchoredPosition.x, panel.anchoredPosition.x - distance, force);
		} 
		else 
		{
			// Without lerp the panel jumps the whole distance in one frame.
			x = panel.anchoredPosition.x - distance;
		}
		var newPos = new Vector2 (x, panel.anchoredPosition.y);
		panel.anchoredPosition = newPos;
	}

    void Awake()
    {
        AutoSetup();
    }

    void Update()
    {
        if (activateCenterItem)
        {
            if (!dragging && requestedIndexToMove == -1)
            {
                CenterButtonPosition(activateLerp, GetDistanceOfCloserItemToCenter());
            }
            else if(requestedIndexToMove != -1)
            {
                var distance = GetItemDistanceToCenter(requestedIndexToMove);
                if (distance != 0)
                {
                    CenterButtonPosition(requestedLerp, GetItemDistanceToCenter(requestedIndexToMove));
                }
				else
				{
					// The request ends only once the offset reads 0, and control then returns to
					// nearest-item snapping.
					requestedIndexToMove = -1;
					requestedLerp = false;
				}
            }
        }
    }
}
