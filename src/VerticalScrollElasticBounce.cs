using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Adds an elastic stop at each end of the recycling list run by VerticalScrollSnap. itemCount
/// starts at 7 and moves by one for each recycled item: it drops for direction 1 and rises for -1.
/// When it equals items.Length, upward recycling is turned off. When it equals totalItems, downward
/// recycling is turned off. While a direction is off, Update checks whether the edge item crossed a
/// world-space limit, pushes the content back and turns off ScrollRect inertia during the push.
/// </summary>
public class VerticalScrollElasticBounce : MonoBehaviour
{

    public RectTransform panel;             //Esta variable contiene nuestro panel de deslizamiento
    public RectTransform[] items;           //Esta almacena todos los items que deseamos deslizar
    public RectTransform center;            //Este contiene nuestro punto centro(el controlador que utilizamos como referencia)

    public bool activateBouncer;

    public bool lerp;
    public float force;



    /// <summary>
    /// World-space y limits computed in Initialize and compared with item positions in CheckBounce.
    /// </summary>
    private float lowerBouncer;


    private float upperBouncer;



    /// <summary>
    /// Indices of the items at the upper and lower edges, kept current by GetLastItemSnapped.
    /// </summary>
    private int upperItemIndex=0;
    private int lowerItemIndex =0;

    private VerticalScrollSnap verticalScrollSnap;
    private VerticalScrollItemsAmountSetter itemsAmountSetter;

    /// <summary>
    /// Fixed starting values, not derived from items. For example, with 7 items the counter starts
    /// equal to items.Length. Nine moves in direction -1 raise it to 16, which equals totalItems
    /// and turns off downward recycling.
    /// </summary>
    private int itemCount = 7;
    private int totalItems = 16;


    /// <summary>
    /// Registered as the snap callback of VerticalScrollSnap. index is the recycled item and
    /// scrollDirection is 1 or -1. Each direction updates both edge indices, clamped to the array
    /// bounds, and moves itemCount one step toward one of the two limits.
    /// </summary>
    public void GetLastItemSnapped(int index, int scrollDirection)
    {


        if (scrollDirection == 1)
        {
            if (index < items.Length - 1)
            {
                lowerItemIndex = index + 1;
            }
            else
            {
                lowerItemIndex = items.Length - 1;
            }

            upperItemIndex = index;


            // Moves the counter toward items.Length. When it gets there, further upward recycling
            // is turned off.
            itemCount--;

            if(itemCount == items.Length)
            {
                if (verticalScrollSnap.GetUpperSnapState())
                {
                    verticalScrollSnap.SetUpperSnap(false);
                }
            }


        }
        if (scrollDirection == -1)
        {
            if (index > 0)
            {
                upperItemIndex = index - 1;
            }
            else
            {
                upperItemIndex = 0;
            }
            lowerItemIndex = index;


            // Moves the counter toward totalItems. When it gets there, further downward recycling
            // is turned off.
            itemCount++;

            if (itemCount == totalItems)
            {
                if (verticalScrollSnap.GetLowerSnapState())
                {
                    verticalScrollSnap.SetLowerSnap(false);
                }
            }
        }




    }



    public void RequestedInitialization()
    {
        AutoSetup();
        Initialize();
    }



    private void AutoSetup()
    {
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();

        if (scrollRect != null) {
            RectTransform[] children = scrollRect.content.GetComponentsInChildren<RectTransform>();
            string nameToFind = "Item*";
            string patternFilter = nameToFind.Replace("*", ".");
            RectTransform[] itemsFound = null;

         

            for (int i = 0; i < children.Length; i++)
            {
                if (Regex.IsMatch(children[i].name, patternFilter, RegexOptions.IgnoreCase))
                {
                    if (itemsFound == null)
                    {
                        itemsFound = new RectTransform[1];
                        itemsFound[0] = children[i];
                    }
                    else
                    {
                        RectTransform[] tempArray = new RectTransform[itemsFound.Length + 1];

                        for (int j = 0; j < itemsFound.Length; j++)
                        {
                            tempArray[j] = itemsFound[j];
                        }

                        tempArray[itemsFound.Length] = children[i];

                        itemsFound = tempArray;
                    }
                }
            }
            if (itemsFound != null)
                items = itemsFound;
            center = scrollRect.viewport;
            panel = scrollRect.content.GetComponent<RectTransform>();
        }
    }

    private void Initialize()
    {

        RectTransform ownTransform = gameObject.GetComponent<RectTransform>();

        // The limits are this object's center y, minus or plus half its height, pulled in by half
        // the first item's height. For example, center 500, height 800 and item height 100 give
        // lower |500-400+50| = 150 and upper |500+400-50| = 850.
        lowerBouncer = Mathf.Abs(ownTransform.position.y - ownTransform.rect.height / 2 + items[0].rect.height / 2);
        upperBouncer = Mathf.Abs(ownTransform.position.y + ownTransform.rect.height / 2 - items[0].rect.height / 2);


        upperItemIndex = 0;
        lowerItemIndex = items.Length;

        verticalScrollSnap = gameObject.GetComponent<VerticalScrollSnap>();

        if (verticalScrollSnap != null)
        {

            // The callback is registered before upward recycling is turned off, because the list
            // starts at its upper end.
            verticalScrollSnap.SetCallbackWhenSnap(GetLastItemSnapped);
            verticalScrollSnap.SetUpperSnap(false);

            // Turns off downward recycling at once if the counter already starts at totalItems.
            if(itemCount == totalItems)
            {
                verticalScrollSnap.SetLowerSnap(false);
            }

        }
    }


    private void BounceTo(float distance)
    {
        float 
        finalPosition = 0f;

        if (lerp)
        {
            // force is the fraction of the distance applied in one frame, and Mathf.Lerp clamps it
            // to the range 0 to 1. The result is truncated to int. For example, y=100, distance 40
            // and force 0.25 give Lerp(100, 60, 0.25) = 90.
            finalPosition = (int)Mathf.Lerp(panel.anchoredPosition.y, panel.anchoredPosition.y - distance, force);
        }
        else {
            // Without lerp, the whole distance is applied in one frame.
            finalPosition = panel.anchoredPosition.y - distance;
        }
 

        Vector2 actualPosition = new Vector2(panel.anchoredPosition.x, finalPosition);

        panel.anchoredPosition = actualPosition;
    }


    private void CheckBounce()
    {
        float distance = 0.0f;

        if(itemCount == items.Length)
        {
            if (!verticalScrollSnap.GetUpperSnapState())
            {
                // The upper edge item has dropped below upperBouncer. Passing the negative
                // distance raises the panel. For example, upperBouncer 850 and item y 800 raise
                // the panel by 50, or by a lerp fraction of 50.
                if (items[upperItemIndex].position.y < upperBouncer)
                {
                    distance = upperBouncer - items[upperItemIndex].position.y;
                    BounceTo(-distance);
                    GetComponent<ScrollRect>().inertia = false;
                }
            }
            
        }

        if(itemCount == totalItems )
        {
            if (!verticalScrollSnap.GetLowerSnapState())
            {
                // This mirrors the upper case: the lower edge item has risen above lowerBouncer,
                // so the panel is lowered by the excess.
                if (items[lowerItemIndex].position.y > lowerBouncer)
                {
                    distance = -lowerBouncer + items[lowerItemIndex].position.y;
                    BounceTo(distance);
                    GetComponent<ScrollRect>().inertia = false;
                }
            }     
        }
        // distance stays 0 on any frame without a push, so inertia is off only while a correction
        // is being applied.
        if (distance <= 0.0f)
        {
            GetComponent<ScrollRect>().inertia = true;
        }
    }

    void Awake()
    {
        // When an items amount setter is present, setup waits for its callback, which fires from
        // its Start after it has created the items. Otherwise items are scanned here and
        // Initialize runs in Start.
        itemsAmountSetter = gameObject.GetComponent<VerticalScrollItemsAmountSetter>();

        if (itemsAmountSetter == null)
        {
            AutoSetup();
        }
        else
            itemsAmountSetter.SetCallbackWhenItemsSet(RequestedInitialization);

    }

    void Start()
    {
        if(itemsAmountSetter == null)
        {
            Initialize();
        }

        
    }

    void Update()
    {


        if (activateBouncer)
        {
            // CheckBounce runs only while at least one recycling direction is off. activateBouncer
            // requires a VerticalScrollSnap on the same object, because its state is read here.
            if (!verticalScrollSnap.GetLowerSnapState() || !verticalScrollSnap.GetUpperSnapState())
            {
                CheckBounce();
            }

            
        }
    }

}
