/*
 * Lets a sticker UI element be dragged and dropped onto a holder that asks for the same sticker
 * id. Drag start records the id, parent and anchored position and has "Stickers ScrollView"
 * disable its colliders. The drop raycasts at the sticker's point; on a matching holder not marked
 * pegada it copies the sticker image into that holder and asks StickerParaPegarManager to refresh.
 * Other drops put the sticker back where it started. Each drop re-enables the scroll view's
 * colliders and then disables this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StickerDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform parentToReturnTo = null;

    Vector2 initPos;
    int stickerID;
    void Start()
    {
    }
    #region IBeginDragHandler implementation
    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("OnBeginDrag"); 
        stickerID = GetComponent<StickerHolder>().GetNewHolderStickerData().id;
        parentToReturnTo = this.transform.parent;
        initPos = GetComponent<RectTransform>().anchoredPosition;
        GameObject.Find("Stickers ScrollView").SendMessage("DisableAllColliders");
    }
    #endregion

    #region IDragHandler implementation
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log("Dragging");
        transform.position =  eventData.position;
    }
    #endregion


    #region IEndDragHandler implementation
    public void OnEndDrag(PointerEventData eventData)
    {
        // The ray starts at the sticker's current screen point and runs along the forward axis;
        // the sticker's own BoxCollider2D is never taken as the target.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector3.forward);
        if (hit.collider != null)
            print(hit.collider.name);
        if (hit.collider != null && hit.collider != GetComponent<BoxCollider2D>())
        {
            print(stickerID);
            if (hit.transform.gameObject.GetComponent<StickerHolder>())
                print(hit.transform.gameObject.GetComponent<StickerHolder>().GetNewHolderStickerData().id);
            if (hit.transform.gameObject.GetComponent<StickerHolder>() && hit.transform.gameObject.GetComponent<StickerHolder>().GetNewHolderStickerData().id == stickerID)
            {
                // Dropping on a matching holder already marked pegada only logs, leaving the
                // sticker where it was let go.
                if (hit.transform.gameObject.GetComponent<StickerHolder>().GetNewHolderStickerData().pegada)
                {
                    print("FAIL DUDE");

                }
                else
                {
                    print("Sticker pasted. YEY");
                    Debug.Log(hit.transform.name + "END");
                    hit.transform.Find("StickerImage").GetComponent<UnityEngine.UI.RawImage>().texture = transform.Find("StickerImage").GetComponent<UnityEngine.UI.RawImage>().texture;
                    GameObject.Find("Stickers ScrollView").GetComponent<StickerParaPegarManager>().GetFiguritasParaPegar();
                }
            }
            else
            {
                transform.parent = parentToReturnTo;
                GetComponent<RectTransform>().anchoredPosition = initPos;
            }
            
        }
        else
        {
            transform.parent = parentToReturnTo;
            GetComponent<RectTransform>().anchoredPosition = initPos;
        }
        GameObject.Find("Stickers ScrollView").SendMessage("EnableAllColliders");
        Debug.Log("OnEndDrag");
        GetComponent<StickerDraggable>().enabled = false;
    }
    #endregion
}
