/*
 * On start, shows the no-stickers message when the StickerManager on this object reports none.
 * Otherwise it hides that message and shows the body.
 */
using UnityEngine;

public class CheckAmmountOfStickers : MonoBehaviour
{
    StickerManager stickerManager;
    public GameObject noFigusMsj;
    public GameObject body;

    // Use this for initialization
    void Start()
    {
        stickerManager = GetComponent<StickerManager>();

        if(stickerManager.dontHaveFiguritas)
        {
            // In this case the body keeps whatever active state it already had.
            noFigusMsj.SetActive(true);
        }
        else
        {
            noFigusMsj.SetActive(false);
            body.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
