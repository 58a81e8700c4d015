using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Makes a vertical ScrollRect behave like an endless list by recycling its items. Each frame,
/// SnapItems measures each item's world y distance from the viewport center. Any item farther than
/// border + borderPad below the center is moved up by items.Length * bttnDistance, and any item
/// that far above is moved down. upperSnap and lowerSnap gate the two directions, other components
/// can switch them, and a move in one direction re-enables the other. Every move is reported to the
/// registered callbacks as (index, 1) or (index, -1).
/// </summary>
public class VerticalScrollSnap:MonoBehaviour {

    public RectTransform panel;             //Esta variable contiene nuestro panel de deslizamiento
    public RectTransform[] items;           //Esta almacena todos los botones que deseamos barajar
    public RectTransform center;            //Este contiene nuestro punto centro(el controlador que utilizamos como referencia)

    public bool activateSnapping;

    /// <summary>
    /// borderPad is added to border as extra margin. GetBorderLength adds to border's inspector
    /// value instead of resetting it, so a nonzero starting value also widens the threshold.
    /// </summary>
    public int borderPad;
    public int border;


    /// <summary>
    /// Both directions start enabled. VerticalScrollElasticBounce turns them off at the list ends.
    /// </summary>
    private bool upperSnap = true;
    private bool lowerSnap = true;


    //Este valor mide la distancia exactida entre los botones que deseamos desplazar
    private int bttnDistance;
    //Este valor indica la cantidad de botones minimo que estaran organizados  sucesivamente dentro de nuestro scrollRect
    private int minButtonsNum;

    /// <summary>
    /// Listeners receive the moved item's index and the direction: 1 for a move up, -1 for a move
    /// down.
    /// </summary>
    private List<System.Action<int, int>> callbackOnSnap;

    private VerticalScrollItemsAmountSetter itemsAmountSetter;


    public void SetCallbackWhenSnap(System.Action<int,int> callbackWithIndex)
    {
        if (callbackOnSnap == null)
        {
            callbackOnSnap = new List<System.Action<int,int>>();
        }

        callbackOnSnap.Add(callbackWithIndex);
        
    }




    public void SetUpperSnap(bool active)
    {
        upperSnap = active;
    }
    
    public void SetLowerSnap(bool active)
    {
        lowerSnap = active;
    }

    public bool GetLowerSnapState()
    {
        return lowerSnap;
    }

    public bool GetUpperSnapState()
    {
        return upperSnap;
    }


    public void RequestedInitialization()
    {
        AutoSetup();
        Initialize();
    }


    private void AutoSetup()
    {
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();

        if (scrollRect != null)
        {
            RectTransform[] children = scrollRect.content.GetComponentsInChildren<RectTransform>();
            string nameToFind = "Item*";
            // Turns Item* into the regex Item. with one wildcard character. IsMatch is unanchored,
            // so any name containing Item plus one more character matches, for example MenuItem1,
            // while a name of just Item does not.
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
            // If nothing matches, the inspector-assigned items are kept.
            if (itemsFound != null)
                items = itemsFound;
            center = scrollRect.viewport;
            panel = scrollRect.content.GetComponent<RectTransform>();
        }
    }

    private void Initialize() {

        if (items.Length > 0)
        {

            GetBorderLength();

            // Reads items[1], so at least two items are needed. The spacing between the first two
            // items is used for the whole list, for example anchored y 0 and -120 give 120.
            bttnDistance = (int)Mathf.Abs(items[1].anchoredPosition.y - items[0].anchoredPosition.y);

        }



    }



    private void GetBorderLength()
    {
        // Takes the scale and reference height from the first CanvasScaler found in the scene.
        float scale = FindObjectOfType<CanvasScaler>().scaleFactor;
        float referenceResolutionHeight = FindObjectOfType<CanvasScaler>().referenceResolution.y;

        for (int i = 0; i < items.Length; i++)
        {
            if (i != 0)
            {
                // Adds the world-space gap between each pair of neighbouring items. The first
                // item's height is added after the loop.
                int distance = Mathf.Abs((int)(items[i].position.y - items[i - 1].position.y));
                border += distance;
            }


        }

        border = border + (int)(items[0].sizeDelta.y);
        // Integer arithmetic that roughly multiplies by the scale factor. For example, border 900,
        // reference height 1920 and scale 0.5 give 960 * 900 / 1920 = 450, which halving turns
        // into 225.
        border = (int)((referenceResolutionHeight * scale)) * border / (int)referenceResolutionHeight;
        border = border / 2;
        
    }




    //Esta funcion se encarga de ajustar los desplazamientos y de realizar las comparaciones de distancias entre el panel y
    //.el puntero central para clasificar los botones(items)
    private void SnapItems()
    {

        if (items.Length > 0)
        {

            //Este segmento es encargado de dar la orden de reubicar un boton en una determinada posicion segun mi necesidad de
            //ordenar la disposicion de los botones en la lista
            
            float distToAdjust;

            for (int i = 0; i < items.Length; i++)
            {

                // Positive when the item is below the center.
                distToAdjust = (center.position.y - items[i].position.y);


                // For an item too far below, an up-move shifts it up by the list span. For
                // example, 5 items with bttnDistance 120 move it up by 600.
                if (distToAdjust > border + borderPad && upperSnap)
                {
                    Vector2 itemPos = items[i].anchoredPosition;

                    Vector2 temp = new Vector2(itemPos.x, itemPos.y + items.Length * bttnDistance);
                    items[i].anchoredPosition = temp;

                    // An up-move re-enables down-moves that the bounce component may have turned
                    // off.
                    if (!lowerSnap)
                        lowerSnap = true;

                    if(callbackOnSnap != null)
                    {
                        foreach (System.Action<int,int> d in callbackOnSnap)
                        {
                            d(i,1);
                        }
                    }

                }
                // Mirrors the case above: an item too far above the center is moved down by the
                // same span, and up-moves are re-enabled.
                if (distToAdjust < -border - borderPad && lowerSnap)
                {
                    Vector2 itemPos = items[i].anchoredPosition;

                    Vector2 temp = new Vector2(itemPos.x, itemPos.y - items.Length * bttnDistance);
                    items[i].anchoredPosition = temp;

                    
                    if (!upperSnap)
                        upperSnap = true;

                    if (callbackOnSnap != null)
                    {
                        foreach (System.Action<int,int> d in callbackOnSnap)
                        {
                            d(i,-1);
                        }

                    }

                }
            }

        }
    }



    void Awake()
    {
        itemsAmountSetter = gameObject.GetComponent<VerticalScrollItemsAmountSetter>();

        // Without an items amount setter, items are scanned now and Initialize runs in Start.
        // Otherwise both steps wait for the setter's callback.
        if (itemsAmountSetter == null)
        {
            AutoSetup();

        }else
            itemsAmountSetter.SetCallbackWhenItemsSet(RequestedInitialization);

    }

    void Start()
    {
        if (itemsAmountSetter == null)
        {
           Initialize();
        }

    }

    void Update()
    {
        if (activateSnapping)
        {
            SnapItems();
        }

    }


}
