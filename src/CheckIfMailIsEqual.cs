/*
 * Validates the e-mail typed during registration. It runs a local format check on the first entry,
 * then a server call that reports whether the address is malformed or already in use, and the
 * reply shows or hides nextBtn. Errors appear as ErrorMsjMail popups under the "DatosExtra"
 * object, and a loader stays up while the request is pending.
 */
using UnityEngine;
using UnityEngine.UI;
public class CheckIfMailIsEqual : MonoBehaviour {

    string firstMail;
    string secondMail;
    
    public GameObject nextBtn;
    private string mail = string.Empty;

    public void FistEmail(InputField input)
    {
        firstMail = input.text;

        // Each call logs a registration-flow analytics event, even when the text is empty.
        GoogleAnalyticsV4.instance.LogEvent("Flujo Registro", "Registro_cual es tu e-mail_continuar" , "Boton continuar", 6);
    }

    public void CheckIfMailIsCorrect(GameObject mailError)
    {
        // This only checks that the text contains "@" and a "." after it. It throws if FistEmail
        // has not run yet, because firstMail is still null.
        if (firstMail.Contains("@") && firstMail.Substring(firstMail.IndexOf("@")).Contains("."))
        {
         
            return;
        }
        else
        {
            mailError.GetComponentInChildren<Text>().text = "El mail no es valido";
             mailError.SetActive(true);
        }
    }

    public void SecondMail(InputField iF)
    {
            // mail holds the last address sent to the server. This re-checks only when the second
            // field matches it by CompareTo, and does nothing while mail is still empty.
            if (!string.IsNullOrEmpty(mail) && !string.IsNullOrEmpty(iF.text))
                if (mail.CompareTo(iF.text) == 0)
                {
                    CheckIfMailIsValid(iF);
                }
    }

    public void CheckIfMailIsValid(InputField iF)
    {
        if (!string.IsNullOrEmpty(iF.text))
        {
            mail = iF.text;

            WWWForm form = new WWWForm();
            form.AddField("email", iF.text);

            Request.SetHeader("Content-Type", "application/x-www-form-urlencoded");

            Request.DoOnServer("api/v1/user/mailIsRegistered", true, form,
             CheckIfMailIsValidCallback);
            Loader.InstanceLoader();
        }
    }

    private void CheckIfMailIsValidCallback(WWW www)
    {

        if (string.IsNullOrEmpty(www.error))
        {

            // The reply is matched by substring, and "OK" is tested first. A successful reply with
            // none of the three markers leaves nextBtn as it was.
            if (www.text.Contains("OK"))
            {
                Debug.Log(www.text);
                nextBtn.SetActive(true);
            }
            else if (www.text.Contains("invalidEmail"))
            {
                ErrorMsj("formato de mail inválido");
                nextBtn.SetActive(false);
            }
            else if (www.text.Contains("emailAlreadyRegistered"))
            {
                ErrorMsj("el mail ya se encuentra en uso");
                nextBtn.SetActive(false);
            }
        }
        else
        {
            if (www.text.Contains("invalidEmail"))
            {
                ErrorMsj("formato de mail inválido");
            }
            else if (www.text.Contains("emailAlreadyRegistered"))
            {
                ErrorMsj("el mail ya se encuentra en uso");
            }
            else
            ErrorMsj("el mail ya se encuentra en uso o su formato es invalido");
            // This line is outside the unbraced else, so every failed request hides nextBtn,
            // whichever message was shown.
            nextBtn.SetActive(false);
        }

        Loader.DestroyLoader();
    }

    void ErrorMsj(string error)
    {
        GameObject go = Instantiate(Resources.Load("ErrorMsjMail"), GameObject.Find("DatosExtra").transform) as GameObject;
        go.GetComponentInChildren<Text>().text = error;
        go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        go.GetComponent<RectTransform>().localScale = Vector3.one;
        // As the last sibling, the popup is drawn above the rest of "DatosExtra".
        go.transform.SetAsLastSibling();
    }


}
