/*
 * Shows a variable number of sticker slots. Awake collects a FriendStickerController from each
 * child. SetStickers hides every slot, then fills and shows the first fs.Length slots in order, so
 * unused slots stay hidden.
 */
using UnityEngine;

public class StickerItemContainer : MonoBehaviour
{

    private RectTransform myRectTransform;
    public FriendStickerController[] stickerControllers;

    public void SetStickers(FriendSticker[] fs)
    {
        // Hiding every slot first means a shorter list than last time leaves no stale stickers
        // visible.
        for (int i = 0; i < stickerControllers.Length; i++) {
            stickerControllers[i].gameObject.SetActive(false);
        }
        // fs.Length must not exceed the number of child slots, because each entry is written into
        // the slot with the same index.
        for (int i = 0; i < fs.Length; i++)
        {
            stickerControllers[i].SetStickerController(fs[i]);
            stickerControllers[i].gameObject.SetActive(true);
        }

    }



    void Awake()
    {
        myRectTransform = gameObject.transform.GetComponent<RectTransform>();

        // Replaces any inspector-assigned array with one sized to the current child count.
        stickerControllers = new FriendStickerController[myRectTransform.childCount];

       

        for (int i = 0; i < stickerControllers.Length; i++)
        {
            stickerControllers[i] = myRectTransform.GetChild(i).GetComponent<FriendStickerController>();
        }
    }
}
