/*
 * Fills a fixed set of sticker slots, one for each child of this object. Awake collects a
 * FriendStickerController from each child in hierarchy order, and loadStickers then gives slot i
 * the data at index i.
 */
using UnityEngine;

public class FriendsStickersContainer : MonoBehaviour
{
    private RectTransform myRectTransform;
    public FriendStickerController[] stickerControllers;



    public void loadStickers(FriendSticker[] friendstickers)
    {
        // The loop runs over the slot count. The data array needs at least one entry per child,
        // and any extra entries are ignored.
        for (int i = 0; i < stickerControllers.Length; i++)
        {
            stickerControllers[i].SetStickerController(friendstickers[i]);
        }
    }


    void Awake()
    {
        myRectTransform = gameObject.transform.GetComponent<RectTransform>();

        // Replaces any array assigned in the inspector with one sized to the current child count.
        stickerControllers = new FriendStickerController[myRectTransform.childCount];


        for (int i=0; i<stickerControllers.Length; i++)
        {
            stickerControllers[i] = myRectTransform.GetChild(i).GetComponent<FriendStickerController>();
        }
    }

}
