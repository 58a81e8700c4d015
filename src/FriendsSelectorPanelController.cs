/*
 * Runs the friends selector panel. Awake localizes its labels and caches the Animator and the
 * parent FriendsPanelController. OnEnable shows either the friend list and stats or an invite
 * prompt, depending on the friend count. FindFriendStickers stores the chosen friend in myFriend.
 * SwapWithFriend and ChallengeFriend read that stored friend to set up the matching sticker
 * manager, request its stickers and write a localized banner.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class FriendsSelectorPanelController : MonoBehaviour
{
   
    public SignController ButtonSwap;
    public SignController ButtonChallenge;

    public ScrollRect myFriendsCarousel;
    public Text findFriendsMessage;
    public FriendLevelSignController levelSign;
    public SignController challengesWonSign;


    private Animator panelAnimation;
    /// <summary>
    /// Label prefix chosen by language in Awake and used by ShowFriendsChallengesWon.
    /// </summary>
    private string challengesWonText;

    private FriendsPanelController myController;
    private FriendObject selectedFriend;

    public StickerManager stickerManager;
    public StickerManager stickerManagerIntercambios;

    public Text actionBanner;
    public Text actionBannerIntercambios;

    /// <summary>
    /// Set only by FindFriendStickers. SwapWithFriend and ChallengeFriend dereference it, so one
    /// friend must be chosen before either is called.
    /// </summary>
    private FriendObject myFriend;



    public void ShowInviteFriendsPanel()
    {
        // Hides the option buttons before handing over to the invite view.
        FriendDeselected();
        myController.ShowInviteFriend();
    }

    public void ShowFriendRank(ProgressDataManager.Rank rank)
    {
        levelSign.SetLevelSignIn(rank);
    }

    public void ShowFriendsChallengesWon(int challengesWon)
    {
        // Builds rich text with the label in white and the number in pink. For example, with 3
        // wins the text is the label followed by a pink 3.
        challengesWonSign.SetText("<color=#ffffff>" + challengesWonText + "</color><color=#ff6dd7>" + challengesWon+"</color>");
    }

    public void FindFriendStickers(FriendObject friend)
    {
        myController.SetFriendTo(friend);
        myFriend = friend;
    }

    public void FriendDeselected()
    {
        HideFriendOptionsButtons();
    }

    public void SwapWithFriend()
    {
        myController.SetFriendTo(myFriend);
        // The false flag marks a swap, where ChallengeFriend passes true. The same flag goes to
        // both the sticker manager and the sticker request.
        stickerManagerIntercambios.SetChallenge(myFriend.id,false);
        FriendDataManager.GetFriendStickers(myFriend.id, false);

        // Any language other than Portuguese gets the Spanish text.
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            actionBannerIntercambios.text = "¡Estes são os adesivos\nvocê pode trocar!";
        else
            actionBannerIntercambios.text = "¡Estos son los stickers\nque puedes intercambiar!";
    }

    public void ChallengeFriend()
    {
        myController.SetFriendTo(myFriend);
        stickerManager.SetChallenge(myFriend.id,true);
        FriendDataManager.GetFriendStickers(myFriend.id, true);

        // Same language fallback as the swap banner, but written to the challenge banner.
        if(LanguageManager.languageID == (int)LanguageManager.LanguagesIds.PORTUGUESE)
            actionBanner.text = "¡Estes são os adesivos\nvocê pode desafiar!";
        else
            actionBanner.text = "¡Estos son los stickers\nque puedes desafiar!";
    }

    public void ShowFriendOptionsButtons()
    {
        // The string must match a state name in this object's Animator.
        panelAnimation.Play("MyFriendsButtonAnimation");
    }

    public void HideFriendOptionsButtons()
    {
        panelAnimation.Play("MyFriendsButtonHideAnimation");
    }


    void Awake()
    {
        if(LanguageManager.languageID== (int)LanguageManager.LanguagesIds.PORTUGUESE)
        {
            challengesWonText = "Desafios Ganhou: ";
            ButtonSwap.SetText("Swaps!");
            ButtonChallenge.SetText("Desafíar!");
            findFriendsMessage.text = "Convidar e desafiar os seus amigos";
        }else{
            challengesWonText = "Desafíos Ganados: ";
            ButtonSwap.SetText("¡Intercambia!");
            ButtonChallenge.SetText("¡Desafía!");
            findFriendsMessage.text = "Invita y\ndesafía a\ntus amigos";
        }

        

        // Both references are cached here. The animation methods and every call through
        // myController depend on them, so those methods fail if called before Awake.
        panelAnimation = gameObject.GetComponent<Animator>();
        myController = gameObject.GetComponentInParent<FriendsPanelController>();
    }


    void OnEnable()
    {
        // With zero friends, only the invite message is shown. With one or more friends, the stats
        // and carousel are shown and the message is hidden.
        if (FriendDataManager.GetFriendsAmount() > 0)
        {
            challengesWonSign.gameObject.SetActive(true);
            levelSign.gameObject.SetActive(true);
            myFriendsCarousel.gameObject.SetActive(true);
            findFriendsMessage.gameObject.SetActive(false);
        }
        else
        {
            findFriendsMessage.gameObject.SetActive(true);
            challengesWonSign.gameObject.SetActive(false);
            levelSign.gameObject.SetActive(false);
            myFriendsCarousel.gameObject.SetActive(false);
        }

        // Every time the panel is enabled it starts with the friend options hidden.
        FriendDeselected();
    }
}
