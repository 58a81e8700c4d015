using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;


/// <summary>
/// Each frame draws the item horizontally nearest the viewport centre above its siblings.
/// </summary>
public class ScrollItemsDepthController : MonoBehaviour
{
    public RectTransform[] items;
    public RectTransform center;
    public bool activateDepthDistance;





    private void AutoSetup()
    {
        ScrollRect scrollRect = gameObject.GetComponent<ScrollRect>();

        if (scrollRect != null)
        {
            RectTransform[] children = scrollRect.content.GetComponentsInChildren<RectTransform>();
            // "*" becomes the regex ".", and an unanchored match means any name containing "item"
            // plus at least one more character matches, case-insensitively.
            // GetComponentsInChildren also returns deeper descendants and the content itself.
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
            // If nothing matches, the items set in the Inspector are kept.
            if (itemsFound != null)
                items = itemsFound;
            center = scrollRect.viewport;
        }
    }


    //Este operador nos devuelve la distancia entre nuestro controlador y el item de la lista segun el indice pasado por parametro
    private int GetItemDistanceToCenter(int itemIndex)
    {
        // Horizontal only and truncated to int: an item 12.7 units right of centre gives 12.
        return (int)(items[itemIndex].position.x - center.transform.position.x);
    }

    //Este operador recorre todos los items y los compara para saber cual es el mas cercano al controlador y devuelve el indice de ese item
    private int GetIndexOfCloserItemToCenter()
    {

        // Comparison is on absolute distance; on a tie the earlier index wins because the test is
        // strictly greater.
        int closestDistance = -1;
        int closestIndex = -1;

        int itemDist;

        for (int i = 0; i < items.Length; i++)
        {
            itemDist = GetItemDistanceToCenter(i);
            if (i != 0)
            {
                if (Mathf.Abs(closestDistance) > Mathf.Abs(itemDist))
                {
                    closestDistance = itemDist;
                    closestIndex = i;
                }
            }
            else
            {
                closestDistance = itemDist;
                closestIndex = i;
            }
        }

        // Returns -1 when items is empty, and SetItemDepthAsLast would then index out of range.
        return closestIndex;
    }

    //Este operador pone un item por encima de todos los demas y por lo tanto se lo renderiza por encima
    private void SetItemDepthAsLast(int itemIndex)
    {
        items[itemIndex].transform.SetAsLastSibling();
    }


    void Awake()
    {
        AutoSetup();

    }

    void Update()
    {

        if (activateDepthDistance)
        {
            SetItemDepthAsLast(GetIndexOfCloserItemToCenter());
        }
    }

}
