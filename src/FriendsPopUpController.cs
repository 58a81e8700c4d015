/*
 * Drives a reusable pop-up made of a message sign and up to two buttons. Callers set the message
 * and each button's text and optional callback, then show it with a one-button or two-button
 * layout. A click on either button runs its callback and then ClosePopUp. ClosePopUp blanks every
 * text, restores the button layout and hides the pop-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsPopUpController : MonoBehaviour
{
   
    public SignController popUpMessage;
    public SignController buttonSign1;
    public SignController buttonSign2;

  
    

    public void SetSignMessage(string smallMessage)
    {
        popUpMessage.SetText(smallMessage);
    }

    public void SetButton1(string buttonMessage, System.Action callback = null)
    {
        buttonSign1.SetText(buttonMessage);

        Button myButton = buttonSign1.gameObject.GetComponent<Button>();
        // Listeners are cleared first so that repeated setups don't stack handlers from earlier
        // pop-ups. The callback is added before the close handler, so it runs before the texts are
        // blanked.
        myButton.onClick.RemoveAllListeners();

        if (callback != null)
        {
            myButton.onClick.AddListener(delegate ()
            {
                callback();
            });
        }

        myButton.onClick.AddListener(delegate ()
        {
            ClosePopUp();
        });
    }

    public void SetButton2(string buttonMessage, System.Action callback = null)
    {
        buttonSign2.SetText(buttonMessage);

        Button myButton = buttonSign2.gameObject.GetComponent<Button>();
        myButton.onClick.RemoveAllListeners();

        if (callback != null)
        {
            myButton.onClick.AddListener(delegate ()
            {
                callback();
            });
        }


        myButton.onClick.AddListener(delegate ()
        {
            ClosePopUp();
        });
    }


    public void ShowSingleButtonPopUp()
    {
        RectTransform myConfirmationButtonTransform = buttonSign1.gameObject.GetComponent<RectTransform>();
        // Centers the first button by setting its x to 0 while keeping its y, because the second
        // button is about to be hidden.
        myConfirmationButtonTransform.localPosition = new Vector2(0, myConfirmationButtonTransform.localPosition.y);
        gameObject.SetActive(true);
        buttonSign2.gameObject.SetActive(false);
    }

    public void ShowDoubleButtonPopUp()
    {
        gameObject.SetActive(true);
    }
   


    public void ClosePopUp()
    {
        popUpMessage.SetText(string.Empty);

        // Places the first button at the mirror of the second button's x, keeping the second
        // button's y. For example, a second button at x=120 puts the first at x=-120, which undoes
        // the centering done by ShowSingleButtonPopUp.
        buttonSign1.gameObject.GetComponent<RectTransform>().localPosition = new Vector2(-buttonSign2.GetComponent<RectTransform>().localPosition.x, buttonSign2.GetComponent<RectTransform>().localPosition.y);
        buttonSign1.SetText(string.Empty);

        // Re-enables the second button that the single-button layout hid, so a later
        // ShowDoubleButtonPopUp shows both buttons.
        buttonSign2.gameObject.SetActive(true);
        buttonSign2.SetText(string.Empty);

        gameObject.SetActive(false);
    }

}
