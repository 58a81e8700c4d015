/*
 * Wraps this object's RectTransform with setters and getters for anchored and world positions. On
 * Awake it also collects the StickerController of each direct child into stickerControllers, in
 * child order. Awake must run before any position call because it assigns myRectTransform.
 */
using UnityEngine;

public class StickersContainer : MonoBehaviour
{
    private RectTransform myRectTransform = null;

    /// <summary>
    /// Awake overwrites any inspector value with one entry per child; a child without a
    /// StickerController leaves a null entry.
    /// </summary>
    public StickerController[] stickerControllers;

    private bool debugFlag = true;

    public void SetNewLocalXPosition(float newXPosition)
    {
        myRectTransform.anchoredPosition = new Vector2(newXPosition, myRectTransform.anchoredPosition.y);
    }

    public void SetNewLocalYPosition(float newYPosition)
    {
        myRectTransform.anchoredPosition = new Vector2(myRectTransform.anchoredPosition.x, newYPosition);
    }

    public void SetNewLocalPosition(float newXPosition, float newYPosition)
    {
        myRectTransform.anchoredPosition = new Vector2(newXPosition, newYPosition);
    }

    public void SetNewGlobalXPosition(float newXPosition)
    {
        // The world setters build a Vector2, which converts to a Vector3 with z set to 0.
        myRectTransform.position = new Vector2(newXPosition, myRectTransform.position.y);
    }

    public void SetNewGlobalYPosition(float newYPosition)
    {
        myRectTransform.position = new Vector2(myRectTransform.position.x, newYPosition);
    }

    public void SetNewGlobalPosition(float newXPosition, float newYPosition)
    {
        myRectTransform.position = new Vector2(newXPosition, newYPosition);
    }

    /// <summary>
    /// Returns the container's anchored position.
    /// </summary>
    public Vector2 getNotificationPositionLocal()
    {
        return myRectTransform.anchoredPosition;
    }

    public Vector3 getNotificationPositionGlobal()
    {
        return myRectTransform.position;
    }

    // Use this for initialization
    void Awake()
    {
        myRectTransform = transform.gameObject.transform.GetComponent<RectTransform>();

        // The size is fixed from childCount at Awake, so children added later are not included.
        stickerControllers = new StickerController[myRectTransform.childCount];

        for (int i = 0; i < stickerControllers.Length; ++i)
        {
            stickerControllers[i] = myRectTransform.GetChild(i).GetComponent<StickerController>();
        }
    }
}
