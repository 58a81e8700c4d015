/*
 * Builds the content of a vertical scroll view. In Awake it grows the ScrollRect content by
 * maxItemsAmount prefab heights, shifts it down, and instantiates that many prefab copies stacked
 * one prefab height apart. In Start it calls every registered callback. This is how
 * VerticalScrollSnap and VerticalScrollElasticBounce put off their setup until the items exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VerticalScrollItemsAmountSetter : MonoBehaviour
{
    public RectTransform panel;             //Esta variable contiene nuestro panel de deslizamiento
    public GameObject itemPrefab;
    public int maxItemsAmount;

    /// <summary>
    /// Created on first registration, so several components can each add a callback.
    /// </summary>
    private List<System.Action> callbackWhenSettedUp;

    private int baseObjectVerticalSize;
    private RectTransform[] itemTransforms;


    public void SetCallbackWhenItemsSet(System.Action callback)
    {
        if (callbackWhenSettedUp == null)
        {
            callbackWhenSettedUp = new List<System.Action>();
        }

        callbackWhenSettedUp.Add(callback);

    }


    private void AutoSetup()
    {
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();

        if (scrollRect != null)
        {

            panel = scrollRect.content.GetComponent<RectTransform>();

            // The prefab height comes from sizeDelta, truncated to int and made positive.
            baseObjectVerticalSize = Mathf.Abs((int)itemPrefab.GetComponent<RectTransform>().sizeDelta.y);

            resizeContainerToObjectsAmount(maxItemsAmount);

            addObjectsInContainer(maxItemsAmount);

        }
    }

    private void addObjectsInContainer(int amount)
    {
        itemTransforms = new RectTransform[amount];

        GameObject item;
        int yPosition;

        for (int i = 0; i < amount; i++)
        {
            item = Instantiate(itemPrefab, panel, false);

            if (i == 0)
            {
                // Because % binds tighter than +, the second term is (h*amount)%2, which is only 0
                // or 1. For example, h=100 and amount 5 give -50. h=101 and amount 3 give -50 + 1
                // = -49.
                yPosition = -baseObjectVerticalSize / 2 + baseObjectVerticalSize * amount % 2;
            }
            else
            {
                // Each item goes one prefab height below the previous one, using its truncated
                // integer y.
                yPosition = (int)itemTransforms[i - 1].localPosition.y - baseObjectVerticalSize;
            }

            itemTransforms[i] = item.GetComponent<RectTransform>();

            itemTransforms[i].localPosition = new Vector2(0f, yPosition);
        }

    }

    private void resizeContainerToObjectsAmount(int amount)
    {
        int offSetMover = 0;

        for (int i = 0; i < amount; i++)
        {
            // The same precedence applies, so each step adds h/2 plus 0 or 1. For example, h=100
            // and amount 4 give an offset of 200, while the height grows by 400.
            offSetMover +=  baseObjectVerticalSize / 2 + baseObjectVerticalSize * (i+1) % 2;
        }

        panel.sizeDelta = new Vector2(panel.sizeDelta.x, panel.sizeDelta.y + baseObjectVerticalSize * amount);

        // Moves the content down by the summed offset, which for an even prefab height is half the
        // added height.
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, panel.anchoredPosition.y-offSetMover);

    }


    private void InformComponentsThatIFinished()
    {
        if (callbackWhenSettedUp != null)
        {
            // Callbacks run in registration order, once, from Start.
            foreach (System.Action d in callbackWhenSettedUp)
            {
                d();
            }
        }
    }



    void Awake()
    {
        AutoSetup();
    }

    void Start()
    {
        InformComponentsThatIFinished();
    }


}
