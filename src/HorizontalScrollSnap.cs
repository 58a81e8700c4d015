using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// Horizontal twin of VerticalScrollSnap: wraps items past an edge to the other end of the row so a
/// fixed set of items scrolls as an endless carousel.
/// </summary>
public class HorizontalScrollSnap:MonoBehaviour {

    public RectTransform[] items;           //Esta almacena todos los botones que deseamos barajar
    public RectTransform center;            //Este contiene nuestro punto centro(el controlador que utilizamos como referencia)

    /// <summary>
    /// Snap callbacks receive the moved item's index and 1 when it went to the right end or -1 when
    /// it went to the left end.
    /// </summary>
    public bool activateSnapping;

    public int borderPad;
    public int border;


    //Este valor mide la distancia exactida entre los botones que deseamos desplazar
    private int bttnDistance;

    private List<System.Action<int, int>> callbackOnSnap;


    public void SetCallbackWhenSnap(System.Action<int,int> callbackWithIndex)
    {
        if (callbackOnSnap == null)
        {
            callbackOnSnap = new List<System.Action<int,int>>();
        }

        callbackOnSnap.Add(callbackWithIndex);
    }


    private void AutoSetup()
    {
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();

        if (scrollRect != null)
        {
            RectTransform[] children = scrollRect.content.GetComponentsInChildren<RectTransform>();
            string nameToFind = "Item*";
            string patternFilter = nameToFind.Replace("*", ".");
            List<RectTransform> itemsFound = new List<RectTransform>();

            for (int i = 0; i < children.Length; i++)
            {
                if (Regex.IsMatch(children[i].name, patternFilter, RegexOptions.IgnoreCase))
                {
                    itemsFound.Add(children[i]);
                }
            }
            if (itemsFound.Count > 0)
                items = itemsFound.ToArray();
            center = scrollRect.viewport;
        }
    }

    private void Initialize() {

        // Reads items[1], so at least two items are needed even though only emptiness is checked.
        if (items.Length > 0)
        {
            GetBorderLength();

            bttnDistance = (int)Mathf.Abs(items[1].anchoredPosition.x - items[0].anchoredPosition.x);
        }
    }


    /// <summary>
    /// Border is half the items' total span plus one item width, scaled by the canvas scale factor.
    /// </summary>
    private void GetBorderLength()
    {
        float Scale = FindObjectOfType<CanvasScaler>().scaleFactor;
        float referenceResolutionWidth = FindObjectOfType<CanvasScaler>().referenceResolution.x;

        for (int i = 0; i < items.Length; i++)
        {
            if (i != 0)
            {
                int distance = Mathf.Abs((int)(items[i].position.x - items[i - 1].position.x));
                border += distance;
            }
        }

        border = border + (int)(items[0].sizeDelta.x);
        border = (int)((referenceResolutionWidth * Scale)) * border / (int)referenceResolutionWidth;
        border = border / 2;
    }


    //Esta funcion se encarga de ajustar los desplazamientos y de realizar las comparaciones de distancias entre el panel y
    //.el puntero central para clasificar los botones(items)
    private void SnapItems()
    {
        if (items.Length > 0)
        {
            float distToAdjust;

            for (int i = 0; i < items.Length; i++)
            {
                distToAdjust = (center.position.x - items[i].position.x);

                // An item past the left border moves to the right end, one past the right border to
                // the left end; borderPad keeps it from flipping back and forth at the limit.
                if (distToAdjust > border + borderPad)
                {
                    Vector2 itemPos = items[i].anchoredPosition;
                    items[i].anchoredPosition = new Vector2(itemPos.x + items.Length * bttnDistance, itemPos.y);

                    if (callbackOnSnap != null)
                    {
                        foreach (System.Action<int,int> d in callbackOnSnap)
                        {
                            d(i,1);
                        }
                    }
                }
                if (distToAdjust < -border - borderPad)
                {
                    Vector2 itemPos = items[i].anchoredPosition;
                    items[i].anchoredPosition = new Vector2(itemPos.x - items.Length * bttnDistance, itemPos.y);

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
        AutoSetup();
    }

    void Start()
    {
        Initialize();
    }

    void Update()
    {
        if (activateSnapping)
        {
            SnapItems();
        }
    }
}
