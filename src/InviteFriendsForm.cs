/*
 * Collects a friend's e-mail address, sends an invitation and reports the outcome in the shared
 * pop-up. SendInvitation disables the send button, shows the loader and starts the
 * FriendDataManager.InviteFriend coroutine with four outcome handlers. Each handler writes
 * localized text and buttons into the pop-up and then shows it. The Ok and Continuar buttons
 * return to the friend selector through the parent FriendsPanelController. The invite-more button
 * only closes the pop-up, so the form stays open for another address.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsForm : MonoBehaviour
{
    public Text MessageText;
    public Text ActionText;
    public InputField mailInputField;
    public SignController SendButton;
    public FriendsPopUpController PopUp;


    private FriendsPanelController myController;


  
  
    public void SendInvitation()
    {
        // Blocks further sends while the request is pending. The same Button is handed to the
        // coroutine as its last argument.
        SendButton.gameObject.GetComponent<Button>().interactable = false;
        Loader.InstanceLoader();
        Debug.Log(mailInputField.text);
        // The handlers are positional: success, already invited, unknown error, then user already
        // exists.
        StartCoroutine(FriendDataManager.InviteFriend(mailInputField.text,
            InvitationSentOk,
            InvitationAlreayDone,
            InvitationErrorUnknown,
            InvitationUserAlreayExists,
            SendButton.gameObject
                .GetComponent<Button>()));
    }

    

    public void InvitationSentOk()
    {
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            PopUp.SetSignMessage("Convite enviado amizade. Agora você deve esperar os seus amigos para se registrar para adicionar créditos");
            // No callback is given, so this button only closes the pop-up and leaves the form
            // open.
            PopUp.SetButton1("Convidar mais");
        }
        else
        {
            PopUp.SetSignMessage("Invitación de amistad enviada.\nAhora debes esperar que tu amigo\nse registre para sumar los creditos");
            PopUp.SetButton1("Invitar Más");
        }
        // This button's label is the same in both languages, and its callback leaves the form.
        PopUp.SetButton2("Continuar",CloseThisForm);
        // Uses the two-button layout because both buttons were set above.
        PopUp.ShowDoubleButtonPopUp();
    }

    public void InvitationAlreayDone()
    {
        // The already-invited case shows the same message as a successful send.
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            PopUp.SetSignMessage("Convite enviado amizade. Agora você deve esperar os seus amigos para se registrar para adicionar créditos");
        else
            PopUp.SetSignMessage("Invitación de amistad enviada.\nAhora debes esperar que tu amigo\nse registre para sumar los creditos");
        PopUp.SetButton1("Ok",CloseThisForm);
        // The single-button layout centers the first button and hides the second. ClosePopUp
        // restores both when the Ok button is clicked.
        PopUp.ShowSingleButtonPopUp();
    }
    
    public void InvitationUserAlreayExists()
    {
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            PopUp.SetSignMessage("O usuário já existe no sistema");
        else
             PopUp.SetSignMessage("El usuario ya existe en el sistema");
        PopUp.SetButton1("Ok",CloseThisForm);
        PopUp.ShowSingleButtonPopUp();
    }

    public void InvitationErrorUnknown()
    {
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            PopUp.SetSignMessage("Houve um convite erro desconocido.La não pôde ser enviado Tente novamente mais tarde");
        else
            PopUp.SetSignMessage("Hubo un error desconocido.\nLa invitacion no pudo ser enviada\nintentalo mas tarde");
        PopUp.SetButton1("Ok",CloseThisForm);
        PopUp.ShowSingleButtonPopUp();
    }

    public void CloseThisForm()
    {
        // Goes back through the parent controller cached in Awake.
        myController.ShowFriendSelector();
    }






    void Awake()
    {

        if(LanguageManager.languageID== (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            MessageText.text = "<color=#e5036e>Convide seus amigos para jogar</color>\n<color=#7a1453>¡Cada usuário registrado\nobter 100 créditos gratuitos!</color>";
            ActionText.text = "E-mail meu amigo:";
            SendButton.SetText("Enviar convite");
        }else{
            MessageText.text = "<color=#e5036e>Invita a tus amigos a jugar</color>\n<color=#7a1453>¡Por cada usuario registrado\nconsigues 100 créditos gratis!</color>";
            ActionText.text = "E-mail de mi amigo:";
            SendButton.SetText("enviar invitación");
        }
       
        // Cached for CloseThisForm, which depends on it.
        myController = gameObject.GetComponentInParent<FriendsPanelController>();
    }
    
    void OnEnable()
    {
        // Clears the address every time the form is shown.
        mailInputField.text = string.Empty;
    }
}
