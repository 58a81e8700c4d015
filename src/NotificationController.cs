/*
 * Fills one notification row of a UI list from a NotificationData record, choosing Portuguese or
 * Spanish text, an icon sprite, an optional action button and a date line from the record's tipo
 * string. The data arrives through SetNotificationData or the constructor; BeginLoading can show a
 * placeholder, and SetupNotification fills the row and hides that placeholder at its end. A static
 * counter shared by every instance cycles the row backgrounds through backgroundImages, so rows
 * set up one after another alternate. Awake caches the RectTransform used by the position getters
 * and setters, and the InterfaceActions that the action buttons call to change scenes. Exceptions
 * thrown while handling the tipo are caught and logged, and the date and background are still
 * written afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationController : MonoBehaviour {

	/// <summary>
	/// SetupNotification reads the tipo, read flag, trade, challenge, date and id from this record.
	/// It must be set before that call, because every path dereferences it, including the catch
	/// block.
	/// </summary>
	private NotificationData notificationInfo;

	/// <summary>
	/// Cached only in Awake. The four position methods dereference it, so they depend on Awake
	/// having run, and Unity runs Awake only once the GameObject has been active.
	/// </summary>
	private RectTransform myRectTransform;
	/// <summary>
	/// Looked up in Awake and again at the start of SetupNotification if it is still null. The
	/// button listeners read this field when they are clicked, not when they are added, so a later
	/// lookup still reaches them.
	/// </summary>
	private InterfaceActions canvasInterfaceActions;

	/// <summary>
	/// Positions of sprites inside notificationImages. The inspector array must list its sprites in
	/// this order, so CREDITS is index 2, PROFILE 5, PROMOTESILVER 6 and TRADE 7. It needs at least
	/// eight entries for every case to find its sprite, and a shorter array throws inside the try,
	/// where the exception is logged.
	/// </summary>
	private enum ImagesIndexInWords{
		ACHIEVEMENTS = 0,
		CHALLENGES,
		CREDITS,
		FRIENDS,
		PACKAGES,
		PROFILE,
		PROMOTESILVER,
		TRADE
	}

	/// <summary>
	/// Indexed by the shared backgroundColorFlag. It must hold at least one sprite, because that
	/// lookup sits after the try in SetupNotification and an out-of-range index there is not
	/// caught.
	/// </summary>
	public Sprite[] backgroundImages;
	/// <summary>
	/// Indexed only through casts of ImagesIndexInWords, so its order must match that enum.
	/// </summary>
	public Sprite[] notificationImages;

	public Image notificationBackGround;
	/// <summary>
	/// Active while the record's read flag is false and hidden once the flag is true.
	/// </summary>
	public Image newNotificationIcon;
	public Image notificationImage;

	/// <summary>
	/// Shown only for types that have a follow-up action. Each such case adds two listeners: the
	/// first calls SetButtonCenterActive(false) and the second calls ClosePanelAndLoadScene with a
	/// scene name.
	/// </summary>
	public Button ActionButton;

	public Text ActionButtonText;
	public Text notificationText;
	public Text notificationDateTime;

	/// <summary>
	/// Optional placeholder. The null checks in BeginLoading and SetupNotification let a prefab
	/// leave it unassigned.
	/// </summary>
	public GameObject loadingNotif;

	/// <summary>
	/// Stores the record exactly as SetNotificationData does.
	/// </summary>
	public NotificationController(NotificationData NotificationDataPreloaded){
		this.notificationInfo = NotificationDataPreloaded;
	}

	/// <summary>
	/// Static, so one counter is shared by every NotificationController. Each SetupNotification
	/// call uses the current value and then advances it, so consecutive rows alternate backgrounds
	/// no matter which instance builds them. For example, with three background sprites, successive
	/// calls use indices 0, 1, 2, 0, 1, and so on.
	/// </summary>
	static int backgroundColorFlag = 0;

	/// <summary>
	/// Shows the placeholder. SetupNotification hides it again once the row is filled in.
	/// </summary>
	public void BeginLoading(){
		if (loadingNotif != null) {
			loadingNotif.SetActive (true);
		}
	}

	/// <summary>
	/// Only replaces the record. Nothing on screen changes until SetupNotification runs again.
	/// </summary>
	public void SetNotificationData(NotificationData NotificationDataPreloaded){
		this.notificationInfo = NotificationDataPreloaded;
	}

	/// <summary>
	/// Builds the row from notificationInfo. A switch on tipo picks the text, the sprite and the
	/// button state, and then the date line and background are written. Inside each case the
	/// language is chosen by comparing LanguageManager.languageID with PORTUGUESE, and any other id
	/// gets the Spanish text.
	/// </summary>
	public void SetupNotification(){

		// These three are declared at method scope so several cases can assign and then read them.
		// Each case assigns a value before it reads one.
		int stickerNumber;

		int annulledStickerNumber;
		string opponentName;

		// This runs before the try, so a null notificationInfo throws here without the logging
		// done by the catch.
		newNotificationIcon.gameObject.SetActive (!this.notificationInfo.read);

		// Any exception in the switch jumps to the catch and leaves whatever text and sprite were
		// already assigned. Causes include a null trade or challenge member, a non-numeric
		// User.data.id passed to int.Parse, and a sprite index past the end of the array. The date
		// and background steps after the catch still run.
		try {

			// Awake may not have run yet if this object has never been active, so the lookup is
			// repeated here. The click listeners added below need this reference.
			if(canvasInterfaceActions == null){
				canvasInterfaceActions = FindObjectOfType<InterfaceActions> ();
			}

			// tipo is matched as an exact, case-sensitive string. Any unmatched value falls
			// through to the default case.
			switch (this.notificationInfo.tipo) {

			// The three first-login cases show fixed text with no action button. The welcome and
			// ready-to-play cases use the CREDITS sprite, and the invite case uses FRIENDS.
			case "firstLogin.welcome":
				

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "Bem-vindo! Já pode começar a utilizar os seus créditos como quiser!";
						
				}else{
				
					notificationText.text = "¡Bienvenido! ¡Ya podés empezar a usar tus créditos como quieras!";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "firstLogin.inviteYourFriends":

				
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡Colete 100 créditos convidando seus amigos para se registrar!";
				
				}else{
				
					notificationText.text = "¡Sumá 100 créditos invitando a tus amigos a registrarse!";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.FRIENDS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "firstLogin.readyToPlay":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "Você obter créditos gratuitos para a sua conta. Já pode começar a jogar!";
				
				}else{
				
					notificationText.text = "Tenés créditos gratis en tu cuenta. ¡Ya podés empezar a jugar!";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			// Reads trade.petitioner.username, so trade and petitioner must both be non-null.
			// Otherwise the exception goes to the catch and the text is left as it was before.
			case "notifications.swapProposalNotPremium":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "O usuário" + notificationInfo.trade.petitioner.username + " quiere intercambiar un sticker contigo. Conviertete en Premium y juega sin limites.";
				
				}else{
				
					notificationText.text = "El usuario " + notificationInfo.trade.petitioner.username + " quiere intercambiar un sticker contigo. Conviertete en Premium y juega sin limites.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (false);

				break;

			// The user received a trade proposal. The text names trade.petitioner and shows the
			// number of petitionerStickerSelected, and the button leads to the Intercambios scene.
			case "notifications.youReceivedASwapProposal":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					ActionButtonText.text = "¡veja troca!";
					notificationText.text = notificationInfo.trade.petitioner.username + " propôs irá fazer uma troca para a estatueta " + notificationInfo.trade.petitionerStickerSelected.number + ".";
					
				}else{
				
					ActionButtonText.text = "¡Ver intercambio!";
					notificationText.text = notificationInfo.trade.petitioner.username + " te ha propuesto hacer un intercambio por el sticker " + notificationInfo.trade.petitionerStickerSelected.number + ".";

				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (true);

				// UnityEvent invokes runtime listeners in the order they were added, so the center
				// button is turned off before the panel closes and the scene load starts.
				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("Intercambios");
				});

				break;

			// A trade was accepted. If trade.petitioner is present, the text names the petitioner
			// and uses its sticker; otherwise it names trade.requested and uses
			// requestedStickerSelected. The button leads to My Stickers.
			case "notifications.swapDone":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					ActionButtonText.text = "Colar adesivo";

					if (notificationInfo.trade.petitioner != null) {
						notificationText.text = notificationInfo.trade.petitioner.username + " Aceita permuta pela estatueta " + notificationInfo.trade.petitionerStickerSelected.number + ".";
					} else {
						notificationText.text = notificationInfo.trade.requested.username + " Aceita permuta pela estatueta " + notificationInfo.trade.requestedStickerSelected.number + ".";
					}
					
				}else{
				
					ActionButtonText.text = "Pegar Sticker";
					
					if (notificationInfo.trade.petitioner != null) {
						notificationText.text = notificationInfo.trade.petitioner.username + " aceptó el intercambio por el sticker " + notificationInfo.trade.petitionerStickerSelected.number + ".";
					} else {
						notificationText.text = notificationInfo.trade.requested.username + " aceptó el intercambio por el sticker " + notificationInfo.trade.requestedStickerSelected.number + ".";
					}

				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
				});

				break;

			// Names trade.requested but shows the number of petitionerStickerSelected.
			case "notifications.swapRejected":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.trade.requested.username + " Ele rejeitou por estatueta de câmbio " + notificationInfo.trade.petitionerStickerSelected.number + ".";
				
				}else{
				
					notificationText.text = notificationInfo.trade.requested.username + " rechazó el intercambio por el sticker " + notificationInfo.trade.petitionerStickerSelected.number + ".";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (false);

				break;

			// The recipient and sender expiry cases build identical text from
			// petitionerStickerSelected only, and neither shows a button.
			case "notifications.swapExpiredRecipient":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "A proposta de troca a adesivo " + notificationInfo.trade.petitionerStickerSelected.number + " acabou.";
				
				}else{
				
					notificationText.text = "El intercambio por el sticker " + notificationInfo.trade.petitionerStickerSelected.number + " se venció.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.swapExpiredSender":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "A proposta de troca a adesivo " + notificationInfo.trade.petitionerStickerSelected.number + " acabou.";
				
				}else{
				
					notificationText.text = "El intercambio por el sticker " + notificationInfo.trade.petitionerStickerSelected.number + " se venció.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.TRADE];

				ActionButton.gameObject.SetActive (false);

				break;

			// The challenge cases read from notificationInfo.challenge instead of trade. Here the
			// text names the challenger with its selected sticker, and the button opens the
			// Desafios scene.
			case "notifications.fuisteDesafiado":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					ActionButtonText.text = "¡veja desafio!";
					notificationText.text = "¡" + notificationInfo.challenge.challenger.username + " Eu desafiei a adesivo " + notificationInfo.challenge.challengerStickerSelected.number + "!";
					
				}else{
				
					notificationText.text = "¡" + notificationInfo.challenge.challenger.username + " te desafió el sticker " + notificationInfo.challenge.challengerStickerSelected.number + "!";
				
					ActionButtonText.text = "¡Ver desafío!";
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("Desafios");
				});

				break;

			// The mpBuy, mpSubscription, mpSubscriptionCredits and mpSubscriptionPaymentInProgress
			// cases assign the same text under either language id. The two subscription cases
			// prepend User.data.username.
			case "notifications.mpBuy":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡Se acreditaron tus créditos!";
				
				}else{
				
					notificationText.text = "¡Se acreditaron tus créditos!";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.mpSubscription":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = User.data.username + " ya sos usuario Premium! Ya puedes disfrutar de los todos los beneficios.";
				
				}else{
				
					notificationText.text = User.data.username + " ya sos usuario Premium! Ya puedes disfrutar de los todos los beneficios.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.mpSubscriptionCredits":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = User.data.username + " ya sos usuario Premium! Ya puedes disfrutar de los todos los beneficios.";
				
				}else{
				
					notificationText.text = User.data.username + " ya sos usuario Premium! Ya puedes disfrutar de los todos los beneficios.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.mpSubscriptionPaymentInProgress":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "El pago de tu suscripción está siendo procesado.";
				
				}else{
				
					notificationText.text = "El pago de tu suscripción está siendo procesado.";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			// The second listener stores "enviados" under the PlayerPrefs key SERVICE and calls
			// Save before ClosePanelAndLoadScene. This way the value is already persisted when the
			// Desafios scene load begins.
			case "notifications.aceptoDesafio":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.challenge.challenged.username + " Ele aceitou o desafio e começou a responder";
					ActionButtonText.text = "¡veja desafio!";
				
				}else{
				
					notificationText.text = notificationInfo.challenge.challenged.username + " aceptó el desafío y comenzó a responder";
					ActionButtonText.text = "¡Ver desafío!";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					PlayerPrefs.SetString ("SERVICE", "enviados");
					PlayerPrefs.Save ();
					canvasInterfaceActions.ClosePanelAndLoadScene("Desafios");
				});

				break;

			// Won challenge. The text names the opponent and the sticker whose id equals
			// stickerEarnId. The two language branches decide who the user is in different ways:
			// the Portuguese branch compares usernames and the Spanish branch compares numeric
			// ids.
			case "notifications.desafioGanado":

				// Picks the opponent's name. If challenged.username equals the user's own name
				// (CompareTo returns 0), the user was challenged and the challenger is named;
				// otherwise the challenged user is named. Only the Portuguese text in this case
				// uses it.
				string name = (notificationInfo.challenge.challenged.username.CompareTo(User.data.username) == 0) ? notificationInfo.challenge.challenger.username : notificationInfo.challenge.challenged.username;

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					// For example, if stickerEarnId is 42 and challengedStickerSelected has id 42
					// and number 7, the text shows 7. Any other stickerEarnId shows the challenger
					// sticker's number instead.
					stickerNumber = (notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengedStickerSelected.id ) ? notificationInfo.challenge.challengedStickerSelected.number : notificationInfo.challenge.challengerStickerSelected.number;

					notificationText.text = "!Você ganhou o desafio " + name + "!, ¡a adesivo " + stickerNumber+ " ele é seu!";
					ActionButtonText.text = "Colar adesivo";
				
				}else{

					// Identity is checked by numeric id here. int.Parse throws FormatException if
					// User.data.id is not numeric, and that exception lands in the catch.
					if (notificationInfo.challenge.challenged.id == int.Parse (User.data.id)) {
						
						// The user is the challenged side, so the opponent is the challenger. The
						// sticker shown is the challenged one when its id is stickerEarnId. If
						// that sticker's pegada flag is true, the button is hidden and its label
						// cleared; otherwise the button offers to go to My Stickers.
						if (notificationInfo.challenge.challengedStickerSelected.id == notificationInfo.challenge.stickerEarnId) {

							notificationText.text = "¡Ganaste el desafío con " + notificationInfo.challenge.challenger.username + "!, El sticker " + notificationInfo.challenge.challengedStickerSelected.number 
								+ " ya es tuyo!";

							if (notificationInfo.challenge.challengedStickerSelected.pegada) {

								ActionButton.gameObject.SetActive (false);
								ActionButtonText.text = string.Empty;

							} else {

								ActionButton.gameObject.SetActive (true);
								ActionButtonText.text = "Pegar Figurita";

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.SetButtonCenterActive(false);
								});

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
								});
							}
						} else {

							// stickerEarnId did not match the challenged sticker, so the
							// challenger's sticker is shown. Its pegada flag decides whether the
							// button appears.
							notificationText.text = "¡Ganaste el desafío con " + notificationInfo.challenge.challenger.username + "!, El sticker " + notificationInfo.challenge.challengerStickerSelected.number 
								+ " ya es tuyo!";

							if (notificationInfo.challenge.challengerStickerSelected.pegada) {

								ActionButton.gameObject.SetActive (false);
								ActionButtonText.text = string.Empty;
							} else {
								ActionButton.gameObject.SetActive (true);
								ActionButtonText.text = "Pegar Figurita";
								notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.SetButtonCenterActive(false);
								});

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
								});
							}
						}
					} else {
						
						// The user is the challenger, so the opponent named is the challenged
						// user. The sticker choice and pegada handling are the same as in the
						// branch above.
						if (notificationInfo.challenge.challengedStickerSelected.id == notificationInfo.challenge.stickerEarnId) {
							notificationText.text = "¡Ganaste el desafío con " + notificationInfo.challenge.challenged.username + "!, El sticker " + notificationInfo.challenge.challengedStickerSelected.number 
								+ " ya es tuyo!";

							if (notificationInfo.challenge.challengedStickerSelected.pegada) {

								ActionButton.gameObject.SetActive (false);
								ActionButtonText.text = string.Empty;
							} else {
								ActionButton.gameObject.SetActive (true);
								ActionButtonText.text = "Pegar Figurita";

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.SetButtonCenterActive(false);
								});

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
								});
							}
						} else {
							notificationText.text = "¡Ganaste el desafío con " + notificationInfo.challenge.challenged.username + "!, El sticker " + notificationInfo.challenge.challengerStickerSelected.number 
								+ " ya es tuyo!";

							if (notificationInfo.challenge.challengerStickerSelected.pegada) {

								ActionButton.gameObject.SetActive (false);
								ActionButtonText.text = string.Empty;
							} else {
								ActionButton.gameObject.SetActive (true);
								ActionButtonText.text = "Pegar Figurita";

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.SetButtonCenterActive(false);
								});

								ActionButton.onClick.AddListener(() => {
									canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
								});
							}
						}

					}
				}

				break;

			case "notifications.desafioPerdido":

				// name was declared in the desafioGanado section. C# switch sections share one
				// declaration space, so it is only reassigned here. The opponent rule is the same:
				// the challenger is named when the challenged username equals the user's own.
				name = (notificationInfo.challenge.challenged.username.CompareTo(User.data.username) == 0) ? notificationInfo.challenge.challenger.username : notificationInfo.challenge.challenged.username;

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					// The sticker is chosen by stickerEarnId as in the win case: the challenged
					// sticker's number if the ids match, otherwise the challenger's.
					notificationText.text = "Você perdeu o desafio " + name + " por a adesivo " + ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengedStickerSelected.id) ? notificationInfo.challenge.challengedStickerSelected.number : notificationInfo.challenge.challengerStickerSelected.number) + ".";
				
				}else{
				
					notificationText.text = "Perdiste el desafío con " + name + " por el sticker " + ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengedStickerSelected.id) ? notificationInfo.challenge.challengedStickerSelected.number : notificationInfo.challenge.challengerStickerSelected.number) + ".";
				
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			// The challenged user has answered. This case uses the same two listeners as
			// aceptoDesafio, including the PlayerPrefs SERVICE step, before loading Desafios.
			case "notifications.desafioPendienteDeRespuestaDesafiante":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.challenge.challenged.username + " e ele respondeu ao desafio. Agora é a sua vez!";
					ActionButtonText.text = "¡veja desafio!";
				
				}else{
				
					notificationText.text = notificationInfo.challenge.challenged.username + " ya respondió el desafío. ¡Ahora es tu turno!";
					ActionButtonText.text = "¡Ver desafío!";
				
				}
				

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					PlayerPrefs.SetString ("SERVICE", "enviados");
					PlayerPrefs.Save ();
					canvasInterfaceActions.ClosePanelAndLoadScene("Desafios");
				});

				break;

			case "notifications.desafiadoRechazoDesafio":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.challenge.challenged.username + " Ele rejeitou o desafio.";
				
				}else{
				
					notificationText.text = notificationInfo.challenge.challenged.username + " ha rechazado el desafío.";
				
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			// Reads trade, not challenge. It prefers petitionerStickerSelected and falls back to
			// requestedStickerSelected when that is null, so if both are null the exception goes
			// to the catch.
			case "notifications.desafioAnuladoDesafiado":

				stickerNumber = notificationInfo.trade.petitionerStickerSelected != null ? notificationInfo.trade.petitionerStickerSelected.number : notificationInfo.trade.requestedStickerSelected.number;
				
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
					notificationText.text = "Os desafios restantes para sua adesivo " + stickerNumber +", Eles foram cancelados desde que você usou outro desafio";
				}else{
					notificationText.text = "El desafíos pendiente por el sticker  " + stickerNumber + ", fue anulado ya que se utilizó en otro desafío";
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioAnuladoDesafiante":

				// The preference is reversed here: requestedStickerSelected first, then
				// petitionerStickerSelected. The opponent name always comes from trade.petitioner.
				annulledStickerNumber = notificationInfo.trade.requestedStickerSelected != null ? notificationInfo.trade.requestedStickerSelected.number : notificationInfo.trade.petitionerStickerSelected.number;
				opponentName = notificationInfo.trade.petitioner.username;

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "O desafio a " + opponentName + " por a adesivo " + annulledStickerNumber + " Ela foi cancelada porque ele usou a pequena figura em outro desafio";
				
				}else{
				
					notificationText.text = "El desafío con " + opponentName + " por la figurita " + annulledStickerNumber + " fue anulado, ya que usó la figurita en otro desafío";
				
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			// No button is shown for an abandoned challenge.
			case "notifications.desafioVencidoAbandonasteElDesafio":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					// The sticker lost is chosen from winnerId. If winnerId differs from
					// challenger.id, the challenger lost and the challenger's sticker is shown;
					// otherwise the challenged sticker is shown. For example, winnerId 10 with
					// challenger id 10 shows challengedStickerSelected.number.
					notificationText.text = "¡Abandonado o desafio! ¡Você perdeu a adesivo " + ((notificationInfo.challenge.winnerId != notificationInfo.challenge.challenger.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
				
				}else{
				
					notificationText.text = "Abandonaste el desafío y perdiste el sticker " + ((notificationInfo.challenge.winnerId != notificationInfo.challenge.challenger.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
				
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioVencidoDesafiadoAbandono":

				// The leaver is taken to be the side that did not win: the challenger when
				// winnerId is not challenger.id, otherwise the challenged user.
				string leaverName = (notificationInfo.challenge.winnerId != notificationInfo.challenge.challenger.id) ? notificationInfo.challenge.challenger.username : notificationInfo.challenge.challenged.username;

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					// Shows the challenger's sticker number unless that sticker's id equals
					// stickerEarnId, in which case the challenged sticker's number appears. The
					// Spanish branch applies the same test.
					notificationText.text = leaverName + " Ele abandonou o desafio. ¡A adesivo " + ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + " ele é seu!";
					ActionButtonText.text = "Colar Adesivo";
				
				}else{
					
					notificationText.text = leaverName + " abandonó el desafío. ¡El sticker " + ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + " ya es tuyo!";
					ActionButtonText.text = "Pegar Figurita";
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
				});

				break;

			case "notifications.desafioVencidoDesafiadoNoAcepto":

				// The number is always taken from the challenger's sticker, whatever the language.
				stickerNumber = notificationInfo.challenge.challengerStickerSelected.number;

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡Que pena! " + notificationInfo.challenge.challenged.username + " seu desafio rejeitado pela adesivo " + stickerNumber + ".";
				
				}else{
					
					notificationText.text = "¡Que lastima! " + notificationInfo.challenge.challenged.username +" rechazó tu desafío por el sticker " + stickerNumber + ".";
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioVencidoDesafiadoNoRespondio":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){

					// The opponent is found by comparing challenged.id with the parsed
					// User.data.id. The Portuguese text uses challengedStickerSelected's number in
					// both sub-branches.
					if (notificationInfo.challenge.challenged.id == int.Parse (User.data.id)) {
						notificationText.text = notificationInfo.challenge.challenger.username + " não respondeu, ¡você ganhou o adesivo" + notificationInfo.challenge.challengedStickerSelected.number + "!";
					} else {
						notificationText.text = notificationInfo.challenge.challenged.username + "  não respondeu, ¡você ganhou o adesivo " + notificationInfo.challenge.challengedStickerSelected.number + "!";
					}


					ActionButtonText.text = "Colar Adesivo";
				
				}else{
				
					// In Spanish, when the user is not the challenged side, the text names the
					// challenged user and shows the challenger's sticker number.
					if (notificationInfo.challenge.challenged.id == int.Parse (User.data.id)) {
						notificationText.text = notificationInfo.challenge.challenger.username + " no respondió el desafío, ¡ganaste el sticker " + notificationInfo.challenge.challengedStickerSelected.number + "!";
					} else {
						notificationText.text = notificationInfo.challenge.challenged.username +" no respondió el desafío, ¡ganaste el sticker " + notificationInfo.challenge.challengerStickerSelected.number + "!";
					}
				
					ActionButtonText.text = "Pegar Figurita";
				}
				
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
				});

				break;

			case "notifications.desafioVencidoDesafianteNoRespondio":

				// Both language branches assign the same text, and only the button label differs.
				// The sticker number is the challenger's unless that sticker's id equals
				// stickerEarnId, in which case it is the challenged sticker's number.
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.challenge.challenger.username + " no respondió a tiempo tu desafio, ¡ganaste el sticker " + ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
					ActionButtonText.text = "Colar Adesivo";
				
				}else{
				
					notificationText.text = notificationInfo.challenge.challenger.username + " no respondió a tiempo tu desafio, ¡ganaste el sticker " + ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
					ActionButtonText.text = "Pegar Figurita";
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
				});
				break;

			// Uses the same stickerEarnId test and the same My Stickers button as the previous
			// case. Only the wording differs.
			case "notifications.desafioVencidoDesafianteNoRespondioEnTiempo":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = notificationInfo.challenge.challenger.username + " Ele não respondeu em tempo, ¡você ganhou o adesivo " +  ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
					ActionButtonText.text = "Colar Adesivo";
				
				}else{
					
					notificationText.text = notificationInfo.challenge.challenger.username + " no respondió a tiempo, ¡ganaste la figu " + ((notificationInfo.challenge.stickerEarnId != notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number) + "!";
					ActionButtonText.text = "Pegar Figurita";
				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (true);

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.SetButtonCenterActive(false);
				});

				ActionButton.onClick.AddListener(() => {
					canvasInterfaceActions.ClosePanelAndLoadScene("My Stickers");
				});

				break;

			// Shows the challenger's sticker number as the one the challenger won. There is no
			// button.
			case "notifications.desafioVencidoNoAceptasteElDesafio":
				
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
					stickerNumber = notificationInfo.challenge.challengerStickerSelected.number;
					notificationText.text = "O desafio foi derrotado porque não aceito. " + notificationInfo.challenge.challenger.username + " Ele ganhou o adesivo " + stickerNumber + ".";
				}else{
					stickerNumber = notificationInfo.challenge.challengerStickerSelected.number;
					notificationText.text = "Se venció el desafío porque no lo aceptaste. " + notificationInfo.challenge.challenger.username +" ganó tu sticker " + stickerNumber + ".";
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioVencidoNoRespondisteElDesafio":

				// name is the winner: the challenger's username when winnerId equals
				// challenger.id, otherwise the challenged user's.
				name = ((notificationInfo.challenge.winnerId == notificationInfo.challenge.challenger.id) ? notificationInfo.challenge.challenger.username : notificationInfo.challenge.challenged.username);

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					// The sticker shown is the one whose id equals stickerEarnId, checking the
					// challenger's sticker first. For example, stickerEarnId 5 with challenger
					// sticker id 5 shows the challenger's number.
					stickerNumber = ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number);
					notificationText.text = name + " ganhei o adesivo " + stickerNumber + " porque você não responder ao desafio no tempo!";
				
				}else{
					
					stickerNumber = ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number);
					notificationText.text = name + " te ganó el sticker " + stickerNumber + " porque no respondiste el desafío a tiempo!";
				
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioVencidoNoRespondisteElDesafioEnTiempo":

				// Uses the same winner and sticker rules as the previous case. The only difference
				// is a leading ¡ in the text.
				name = ((notificationInfo.challenge.winnerId == notificationInfo.challenge.challenger.id) ? notificationInfo.challenge.challenger.username : notificationInfo.challenge.challenged.username);

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					stickerNumber = ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number);

					notificationText.text = "¡" + name + " ganhei o adesivo " + stickerNumber + " porque você não responder ao desafio no tempo!";
				
				}else{
					
					stickerNumber = ((notificationInfo.challenge.stickerEarnId == notificationInfo.challenge.challengerStickerSelected.id) ? notificationInfo.challenge.challengerStickerSelected.number : notificationInfo.challenge.challengedStickerSelected.number);
					notificationText.text = "¡" + name + " te ganó el sticker " + stickerNumber + " porque no respondiste el desafío a tiempo!";
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.desafioVencidoDesafiadoNoRespondioEnTiempo":

				// Always uses challengerStickerSelected.number, and no button is shown.
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					stickerNumber = notificationInfo.challenge.challengerStickerSelected.number;
					notificationText.text = "¡" + notificationInfo.challenge.challenged.username + " Ele não respondeu em tempo, ¡você ganhou o adesivo " + stickerNumber + "!";
				
				}else{
					stickerNumber = notificationInfo.challenge.challengerStickerSelected.number;
					notificationText.text = "¡" + notificationInfo.challenge.challenged.username + " no respondió a tiempo, ¡ganaste el sticker " + stickerNumber + "!";
				}
				
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CHALLENGES];
				
				ActionButton.gameObject.SetActive (false);
				
				break;

			// Daily reward with the PACKAGES sprite. It and the other cases from here down to
			// cancelSubscription show no button. The tcb cases and registrationOK use the CREDITS
			// sprite, and cancelSubscription uses PROMOTESILVER.
			case "notifications.freeCreditsForTime":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡" + User.data.username + "! Você tem uma nova recompensa diária! Continue jogando.";
				
				}else{
				
					notificationText.text = "¡" + User.data.username + "! ¡Tienes una nueva recompensa diaria! Sigue jugando.";
				
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.PACKAGES];
				
				ActionButton.gameObject.SetActive (false);
				
				break;

			case "notifications.tcbCredits":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡E seus créditos estão disponíveis para uso! ¡A jogar!";
				
				}else{
				
					notificationText.text = "¡Ya tus créditos están disponibles para usarlos! ¡A jugar!";
				
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];
				
				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.tcbSubscription":

				// Prepends User.data.username directly to the text with no space in between.
				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡" + User.data.username + "já um usuário Premium! Desfrute de todos os benefícios.";
				
				}else{
				
					notificationText.text = "¡" + User.data.username + "a sos usuario Premium! Disfruta de los todos los beneficios.";
				
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.tcbSubscriptionCredits":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
				
					notificationText.text = "¡Desfrute de trocas desafiadores e ilimitadas. Resgatar seus créditos diários para mais pacotes!";
				
				}else{
				
					notificationText.text = "¡Disfruta de Desafios e intercambios ilimitados. Canjea tus creditos diarios por mas paquetes!";
				
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];

				ActionButton.gameObject.SetActive (false);

				break;

			case "notifications.registrationOK":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){
					
					notificationText.text = "¡" + User.data.username + " já um usuário Premium! Agora você pode desfrutar de todos os benefícios.";
					
				}else{
					
					notificationText.text = "¡" + User.data.username + " ya sos usuario Premium! Ya puedes disfrutar de los todos los beneficios.";
					
				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.CREDITS];
				
				ActionButton.gameObject.SetActive (false);
				
				break;

			case "notifications.cancelSubscription":

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){

					notificationText.text = "Sua assinatura saiu com sucesso.";

				}else{

					notificationText.text = "Tu suscripción se dio de baja con éxito.";

				}

				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.PROMOTESILVER];

				ActionButton.gameObject.SetActive (false);

				break;

			// An unknown type shows the raw tipo string after a fixed prefix, with the PROFILE
			// sprite and no button.
			default:

				if (LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE){

					notificationText.text = "Este caso não foi coberto mesmo: " + notificationInfo.tipo;

				}else{

					notificationText.text = "Este caso aun no fue contemplado: " + notificationInfo.tipo;

				}
				notificationImage.sprite = notificationImages [(int)ImagesIndexInWords.PROFILE];

				ActionButton.gameObject.SetActive (false);

				break;
			}
		} catch (System.Exception){
			
			// Logs id, tipo, read and sent, each joined directly after its label. The run of
			// newlines at the end separates successive entries in the log.
			Debug.Log(	"Id de la notificación" + notificationInfo.id + 
						"\nTipo de notificación" +  notificationInfo.tipo + 
						"\nLeida" + notificationInfo.read + 
						"\nEnviada" + notificationInfo.sent +
						"\n\n\n\n\n\n\n");
		}

		// Day and month are not zero-padded, while the time uses the 24-hour HH:mm format. For
		// example, day 5 of month 3 at 09:07 gives "5.3." followed by the year, then " / 09:07".
		notificationDateTime.text = notificationInfo.date.Day + "."
			+ notificationInfo.date.Month + "."
			+ notificationInfo.date.Year + " / "
			+ notificationInfo.date.ToString ("HH:mm");

		// Takes the shared index for this row and then advances it, so the next row set up by any
		// instance gets the next sprite.
		notificationBackGround.sprite = backgroundImages [backgroundColorFlag];
		ChangeBackgroundColorFlag ();


		// Hides the placeholder that BeginLoading may have shown. This also runs after a caught
		// exception.
		if (loadingNotif != null) {
			loadingNotif.SetActive (false);
		}
	}

	/// <summary>
	/// Shows the row by activating its whole GameObject. If that is the first activation, Unity
	/// also runs Awake.
	/// </summary>
	public void ShowNotification(){
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Deactivating the GameObject keeps its fields and the listeners already added to the button.
	/// </summary>
	public void HideNotification() {
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Sets anchoredPosition, which is measured relative to the RectTransform's anchors. x is
	/// forced to 0.
	/// </summary>
	public void SetNewLocalPositionY(float newYPosition){

		this.myRectTransform.anchoredPosition = new Vector2(0, newYPosition);

	}

	/// <summary>
	/// Sets the world-space position. The Vector2 converts to a Vector3 with z = 0, so x and z are
	/// both reset.
	/// </summary>
	public void SetNewGlobalPositionY(float newYPosition){
		
		this.myRectTransform.position = new Vector2(0, newYPosition);

	}

	/// <summary>
	/// Returns y in the same anchor-relative space that SetNewLocalPositionY writes.
	/// </summary>
	public float getNotificationYPositionLocal(){
		return this.myRectTransform.anchoredPosition.y;
	}

	/// <summary>
	/// Returns the world-space y that SetNewGlobalPositionY writes.
	/// </summary>
	public float getNotificationYPositionGlobal(){
		return this.myRectTransform.position.y;
	}

	/// <summary>
	/// Wraps to 0 after the last index. With two sprites the flag goes 0→1 and 1→0. With an empty
	/// array, Length - 1 is -1, so the flag is set to 0.
	/// </summary>
	private void ChangeBackgroundColorFlag(){

		if (backgroundColorFlag < this.backgroundImages.Length - 1) {
			backgroundColorFlag++;
		} else {
			backgroundColorFlag = 0;
		}

	}

	/// <summary>
	/// Unity calls Awake once, when the GameObject first becomes active. It caches this row's
	/// RectTransform and an InterfaceActions instance found in the loaded scenes.
	/// </summary>
	private void Awake(){

		this.myRectTransform = this.gameObject.transform.GetComponent<RectTransform> ();
		canvasInterfaceActions = FindObjectOfType<InterfaceActions> ();
	}
}
