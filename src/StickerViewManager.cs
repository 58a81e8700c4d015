/*
 * Shows one sticker enlarged. Its front holds the image, counts, and challenge and trade buttons;
 * its back holds the comment list and input field. It also sends like, comment, challenge and
 * trade requests to the server. SetStickerAndVisualize copies texts, textures and data from the
 * chosen sticker object and its StickerHolder, builds the comment text, and then shows the front.
 * Sides switch either at once through ShowFront and ShowBack or, with useAnimatedFlip, through
 * Update, which lerps the frame's x scale while FlipElements swaps content by the sign of that
 * scale. Server callbacks update both this panel and the source sticker object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StickerViewManager : MonoBehaviour
{
    public GameObject stickerContainer;
    public RectTransform stickerFrame;
    public RawImage stickerimage;

    public Text commentCount, likesCount, comments, buttonText, stickerNumberText;
    private string stickerNumber, stickerId;
    private bool showComments = false;

    public RectTransform commentsContainer;
    private StickerData currentSticker;
    private StickerHolder currentHolder;
    private List<Comment> commentsList = new List<Comment>();
    public RectTransform desfiarBtn, intercambiarBtn;
    public Image likeBtnUiImg;
    public InputField commentIF;
    public Sprite likedImg, notLikedImg;
    string commentSeparator;
    int originalFontSize, maxComments;
    public bool useAnimatedFlip = false;
    public float flipSpeed;
    public RawImage stickerBorder;
    private Texture lastBorder;
    /// <summary>
    /// Static and found through the object named "Canvas" in Awake. It answers whether a sticker is
    /// missing and drives the header title.
    /// </summary>
    private static StickerManager sM;
    private GameObject visualizedSticker;

    private void Awake()
    {
        sM = GameObject.Find("Canvas").GetComponent<StickerManager>();
        commentSeparator = string.Empty;
        // Upper bound used by FillComments when rendering comments.
        maxComments = 50;
    }

    /// <summary>
    /// The sticker object needs StickerImage, ComentsAmmount and LikesAmmount children, plus
    /// StickerNumberHolder or StickerNumber depending on specialSticker. It also needs a RawImage
    /// for its border and a StickerHolder. A missing child makes Find return null and the chained
    /// call throws.
    /// </summary>
    public void SetStickerAndVisualize(GameObject stickerToVisualize)
    {
        visualizedSticker = stickerToVisualize;
        stickerimage.texture = stickerToVisualize.transform.Find("StickerImage").GetComponent<RawImage>().texture;
        // Special stickers keep their number text in a child of StickerNumberHolder; other
        // stickers keep it directly on StickerNumber.
        stickerNumber = stickerToVisualize.GetComponent<StickerHolder>().specialSticker ?
            stickerToVisualize.transform.Find("StickerNumberHolder").GetComponentInChildren<Text>().text :
            stickerToVisualize.transform.Find("StickerNumber").GetComponent<Text>().text;

        stickerNumberText.text = stickerNumber;

        stickerBorder.texture = stickerToVisualize.GetComponent<RawImage>().texture;
        // Saved so FlipElements can restore the front border after it shows a back background.
        lastBorder = stickerBorder.texture;

        stickerId = stickerToVisualize.GetComponent<StickerHolder>().GetNewHolderStickerData().id.ToString();
        commentCount.text = stickerToVisualize.transform.Find("ComentsAmmount").GetComponent<Text>().text;
        likesCount.text = stickerToVisualize.transform.Find("LikesAmmount").GetComponent<Text>().text;
        // The fresh list is replaced at once by the holder's comments, which may be null;
        // FillComments only runs for a non-null, non-empty list.
        commentsList = new List<Comment>();
        commentsList = stickerToVisualize.GetComponent<StickerHolder>().GetNewHolderStickerData().comments;
        currentSticker = stickerToVisualize.GetComponent<StickerHolder>().GetNewHolderStickerData();
        currentHolder = stickerToVisualize.GetComponent<StickerHolder>();

        // Challenge and trade stay visible only for stickers StickerManager reports as missing.
        // They are hidden by zero scale rather than by deactivation because ShowFront reactivates
        // both buttons every time.
        desfiarBtn.localScale = (sM.CheckIfStickerIsMissing(currentHolder.GetNewHolderStickerData().number) ? Vector3.one : Vector3.zero);
        intercambiarBtn.localScale = (sM.CheckIfStickerIsMissing(currentHolder.GetNewHolderStickerData().number) ? Vector3.one : Vector3.zero);

        desfiarBtn.gameObject.SetActive(true);
        intercambiarBtn.gameObject.SetActive(true);

        likeBtnUiImg.overrideSprite = currentSticker.favorite ? likedImg : notLikedImg;
        comments.text = string.Empty;
        // The font size is recorded before GetSeparator, which shrinks the font while measuring
        // and restores it from this value.
        originalFontSize = comments.fontSize;

        // The separator is measured only on the first sticker shown by this manager and reused
        // afterwards, along with separatorSize.
        if (commentSeparator == string.Empty)
        {
            commentSeparator = GetSeparator();
        }
        comments.fontSize = originalFontSize;

        if (commentsList != null && commentsList.Count > 0)
        {
            FillComments();
        }

        ViewSticker();

        sM.SetHeaderTitle(stickerNumber);
    }

    /// <summary>
    /// Picks the mark or unmark endpoint from the current favorite flag. The sprite and counts
    /// change only in the callback, after the server returns its success result code.
    /// </summary>
    public void LikeSticker()
    {
        if (!currentSticker.favorite)
        {
            Request.DoOnServer("api/v1/user/marcar_favorita/" + currentSticker.id.ToString(), true, CallbackMarcarFavorita);
        }
        else
        {
            Request.DoOnServer("api/v1/user/desmarcar_favorita/" + currentSticker.id.ToString(), true, CallbackDesmarcarFavorita);
        }
    }

    /// <summary>
    /// Showing the field requires the back side (showComments true); a request to show it while the
    /// front is up is undone immediately.
    /// </summary>
    public void EnableCommentField(bool b)
    {
        commentIF.transform.parent.gameObject.SetActive(b);
        if (b && !showComments)
            commentIF.transform.parent.gameObject.SetActive(false);
    }

    private string newComment;
    int separatorSize;

    /// <summary>
    /// An empty input adds nothing. Otherwise it builds a rich-text block from the username line,
    /// the typed text and the separator line, and appends it to the visible comments. It then adds
    /// the comment to the holder, posts it with the sticker id, and clears the input.
    /// </summary>
    public void SendComment()
    {
        newComment = "<color=#7B134DFF>" + User.data.username + " dice:</color>";
        newComment += System.Environment.NewLine;
        if (commentIF.text.Length > 0)
        {
            newComment += "<color=#E4006CFF>" + commentIF.text + "</color>";
            newComment += System.Environment.NewLine;
            newComment += "<color=#7a1453>";
            newComment += "<size=" + separatorSize + ">";
            newComment += commentSeparator;
            newComment += "</size></color>";
            newComment += System.Environment.NewLine;
            comments.text += newComment;
            // Switching the fit mode to MinSize and back to PreferredSize makes the
            // ContentSizeFitter recompute the height for the longer text.
            comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
            comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            // A top pivot and a fixed y keep the list anchored from its top after the text grows.
            comments.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1150f);
            comments.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);

            // int.Parse throws when User.data.id is not an integer string, so nothing after this
            // point runs in that case.
            Comment c = new Comment
            {
                message = commentIF.text,
                author = new Author
                {
                    id = int.Parse(User.data.id),
                    username = User.data.username,
                    gender = User.data.gender,
                    email = User.data.email,
                    image = User.data.image,
                }
            };

            currentHolder.UpdateComments(c);
            // The panel count comes from the holder after UpdateComments. The source sticker's own
            // label is only incremented later, on a successful server response.
            commentCount.text = currentHolder.GetNewHolderStickerData().commentsAmount.ToString();

            WWWForm newWWWForm = new WWWForm();
            newWWWForm.AddField("figuritaId", stickerId);
            newWWWForm.AddField("message", commentIF.text);

            Request.DoOnServer("api/v1/figuritas/comments", true, newWWWForm, CallbackSendComment);

            commentIF.text = string.Empty;
        }
    }

    private void CallbackSendComment(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            print("Send comment response: " + www.text);

            // Reads the source sticker's label, adds one and writes it back; a label that is not
            // an integer makes int.Parse throw.
            int commentAmount = int.Parse(visualizedSticker.transform.Find("ComentsAmmount").GetComponent<Text>().text);
            commentAmount++;
            visualizedSticker.transform.Find("ComentsAmmount").GetComponent<Text>().text = commentAmount.ToString();
        }
        else
        {
            Debug.LogError("Send comment response: " + www.error + www.text);
        }
    }

    public void CancelComment()
    {
        commentIF.text = string.Empty;
        EnableCommentField(false);
    }

    #region PrivateMethods
    /// <summary>
    /// On the success result code, it shows the liked sprite on this panel and on the source
    /// sticker, sets both like labels to the holder's likes plus one, and marks the holder as
    /// favorite. Example: holder likes 7 makes both labels read 8. Other result codes and transport
    /// errors are only logged.
    /// </summary>
    void CallbackMarcarFavorita(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            var root = SimpleJSON.JSONNode.Parse(www.text);
            if (root["resultCode"].Value == "figurita.marcarOk")
            {
                Debug.Log("Likeada!");
                likeBtnUiImg.overrideSprite = likedImg;
                likeBtnUiImg.transform.GetChild(0).GetComponent<Text>().text = (currentHolder.GetNewHolderStickerData().likes + 1).ToString();
                //aumenta la cantidad de likes del sticker en su stickerHolder
                currentHolder.transform.Find("LikesImage").GetComponent<Image>().overrideSprite = likedImg;
                currentHolder.transform.Find("LikesAmmount").GetComponent<Text>().text = (currentHolder.GetNewHolderStickerData().likes + 1).ToString();
                currentHolder.MarkFavoriteSticker(true);
            }
            else
            {
                Debug.Log(root["resultCode"].Value);
                Debug.Log("Algo Salio Mal");
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Mirror of the mark callback. On its own success code the unliked sprite is shown and both
    /// labels read the holder's likes minus one, so 7 becomes 6.
    /// </summary>
    void CallbackDesmarcarFavorita(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            var root = SimpleJSON.JSONNode.Parse(www.text);
            if (root["resultCode"].Value == "figurita.desmarcarOk")
            {
                Debug.Log("Deslikeada!");
                likeBtnUiImg.overrideSprite = notLikedImg;
                likeBtnUiImg.transform.GetChild(0).GetComponent<Text>().text = (currentHolder.GetNewHolderStickerData().likes - 1).ToString();
                //disminuye la cantidad de likes del sticker en su stickerHolder
                currentHolder.transform.Find("LikesImage").GetComponent<Image>().overrideSprite = notLikedImg;
                currentHolder.transform.Find("LikesAmmount").GetComponent<Text>().text = (currentHolder.GetNewHolderStickerData().likes - 1).ToString();
                currentHolder.MarkFavoriteSticker(false);
            }
            else
            {
                Debug.Log(root["resultCode"].Value);
                Debug.Log("Algo Salio Mal");
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Rebuilds the text from commentsList, and each entry becomes a username line, the message and
    /// a separator line in rich-text size and color tags. The check c++ &gt; maxComments compares
    /// before incrementing, so with maxComments 50 it stops at the 52nd entry and renders at most
    /// 51 comments.
    /// </summary>
    void FillComments()
    {
        int tempSize = comments.fontSize;
        comments.fontSize = tempSize;
        comments.text = string.Empty;
        comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
        comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        int c = 0;

        foreach (Comment comment in commentsList)
        {
            if (c++ > maxComments)
                break;

            string tempMessage = comment.message;
            // The whole message is lowercased before the two replacements, so they match any
            // casing, also inside longer words, and every rendered message appears in lowercase.
            tempMessage = tempMessage.ToLower();
            tempMessage = tempMessage.Replace("pito", "XXXXX");
            tempMessage = tempMessage.Replace("puto", "XXXXX");
            // Each entry sets its size from originalFontSize, so entries keep the recorded size
            // even while separators use the smaller separatorSize.
            comments.text += "<size=" + originalFontSize + ">";
            comments.text += "<color=#7B134DFF>";
            comments.text += comment.author.username + " dice:";
            comments.text += System.Environment.NewLine;
            comments.text += "</color><color=#E4006CFF>";
            comments.text += tempMessage;
            comments.text += "</color></size>";
            comments.text += System.Environment.NewLine;
            comments.text += "<color=#7a1453>";
            comments.text += "<size=" + separatorSize + ">";
            comments.text += commentSeparator;
            comments.text += "</size></color>";
            comments.text += System.Environment.NewLine;

            // Toggling the fit mode after each entry makes the ContentSizeFitter resize for the
            // text added so far.
            comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
            comments.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;

        }
        comments.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1150f);
        comments.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
    }

    /// <summary>
    /// Measures how many characters fill one line. At 70% of the font size, it appends dots until
    /// the text generator reports a new line, then keeps one fewer than the count reached. Example:
    /// if the 41st dot wraps, count ends at 40 and the result is 40 characters alternating dot and
    /// space. The text and font size are restored before returning.
    /// </summary>
    string GetSeparator()
    {
        Canvas.ForceUpdateCanvases();
        int lineas = comments.cachedTextGenerator.lineCount;
        string separatorString = string.Empty;
        string originalText = comments.text;
        // separatorSize is also written into the size tag of every separator line, so separators
        // render at the size they were measured with.
        separatorSize = (int)(comments.fontSize * 0.7f);
        comments.fontSize = separatorSize;
        int count = 0;
        while (true)
        {
            if (comments.cachedTextGenerator.lineCount == lineas)
            {
                comments.text += ".";
                // ForceUpdateCanvases refreshes cachedTextGenerator so that lineCount reflects the
                // dot just added.
                Canvas.ForceUpdateCanvases();
                count++;
            }
            else
            {
                count--;
                break;
            }
        }

        for (int i = 0; i < count; i++)
        {
            // Even positions get a dot and odd positions a space, so a count of 5 gives ". . .".
            separatorString += i % 2 == 0 ? "." : " ";
        }
        comments.text = originalText;
        comments.fontSize = originalFontSize;
        return separatorString;
    }
    #endregion

    #region ClickMethods
    /// <summary>
    /// With animation, Update eases the x scale toward 1 and FlipElements shows the front once it
    /// is positive; otherwise the front appears at once.
    /// </summary>
    public void ViewSticker()
    {
        showComments = false;
        if (useAnimatedFlip)
        {
            destXScale = 1;
            rotateSticker = true;
        }
        else
        {
            ShowFront();
        }
    }

    /// <summary>
    /// Stops any flip, resets the scale state, shows the front and hides the whole container by
    /// zero scale. It then clears the header, shows the filter menu and sticker holders again, and
    /// clears the comment field.
    /// </summary>
    public void CloseSticker()
    {
        rotateSticker = false;
        stickerFrame.localScale = Vector3.one;
        destXScale = xScale = 1f;
        ShowFront();
        showComments = false;
        stickerContainer.GetComponent<RectTransform>().localScale = Vector3.zero;

        GameObject.Find("Canvas").GetComponent<StickerManager>().SetHeaderTitle(string.Empty);
        GameObject.Find("Canvas").GetComponent<StickerManager>().ShowFilterMenu(true);
        GameObject.Find("Canvas").GetComponent<StickerManager>().HideStickerHolders(false);
        CancelComment();
    }

    /// <summary>
    /// Starts a comment fetch with a loading indicator, which the callback removes, then turns
    /// toward the back with target x scale -1 or shows it at once.
    /// </summary>
    public void ViewComments()
    {
        Loader.InstanceLoader();
        LoadComments();
        showComments = true;
        if (useAnimatedFlip)
        {
            destXScale = -1;
            rotateSticker = true;
        }
        else
        {
            ShowBack();
        }

    }

    /// <summary>
    /// The flag is toggled first, and each branch sets it again to the same value, so it ends true
    /// on the back and false on the front.
    /// </summary>
    public void ViewCommentsOrStickerBtn()
    {
        showComments = !showComments;
        if (showComments)
        {
            ViewComments();
        }
        else
        {
            ViewSticker();
        }
    }
    #endregion

    #region Rotation

    private float destXScale = 1f;
    private float xScale = 1f;
    Vector3 scale = new Vector3(1, 1, 1);
    bool rotateSticker;
    bool flipDone;
    /// <summary>
    /// Distance left to the target x scale; below 0.01 Update snaps to the target and stops the
    /// flip.
    /// </summary>
    float difference;            

    private void Update()
    {
        if (rotateSticker)
        {
            // Lerp by deltaTime times flipSpeed moves a fixed share of the remaining distance each
            // frame, so the target is approached but never reached, hence the snap. Example:
            // flipSpeed 5 at 60 fps covers about 8% of the gap per frame.
            xScale = Mathf.Lerp(xScale, destXScale, Time.deltaTime * flipSpeed);
            stickerFrame.localScale = new Vector3(xScale, 1, 1);
            difference = System.Math.Abs(destXScale - xScale);
            // FlipElements runs on every animated frame with a nonzero scale, not only when the
            // sign changes. At exactly 0 neither branch runs.
            if (xScale < 0f)
            {
                FlipElements(true);
            }
            else if (xScale > 0f)
            {
                FlipElements(false);
            }

            if (difference < 0.01f)
            {
                stickerFrame.localScale = new Vector3(destXScale, 1, 1);
                rotateSticker = false;
            }
        }
    }

    /// <summary>
    /// Content that shows text gets x scale -1 while the frame is negative, which cancels the
    /// mirroring so it reads correctly on the back.
    /// </summary>
    private void FlipElements(bool flip)
    {
        scale = (flip ? new Vector3(-1, 1, 1) : Vector3.one);
        commentsContainer.localScale = scale;
        buttonText.transform.parent.GetComponent<RectTransform>().localScale = scale;
        commentCount.transform.parent.GetComponent<RectTransform>().localScale = scale;
        likesCount.transform.parent.GetComponent<RectTransform>().localScale = scale;
        commentIF.transform.parent.GetComponent<RectTransform>().localScale = scale;
        
        if (flip)
        {
            ShowBack();
        }
        else
        {
            ShowFront();
        }
        if (flip)
        {

            // Chooses a back background by the border texture's name; a border with any other name
            // leaves the frame texture as it was. If the resource cannot be loaded, the cast
            // yields null and the frame gets no texture.
            switch (stickerBorder.texture.name)
            {
                case "B_luna":
                    stickerFrame.GetComponent<RawImage>().texture = Resources.Load("B_LunaBackground") as Texture;
                    break;
                case "B_bronce":
                    stickerFrame.GetComponent<RawImage>().texture = Resources.Load("B_BronceBackground") as Texture;
                    break;
                case "B_plata":
                    stickerFrame.GetComponent<RawImage>().texture = Resources.Load("B_PlataBackground") as Texture;
                    break;
                case "B_oro":
                    stickerFrame.GetComponent<RawImage>().texture = Resources.Load("B_oroBackground") as Texture;
                    break;
            }
            stickerNumberText.gameObject.SetActive(false);
        }
        else
        {
            // Restores the border saved in SetStickerAndVisualize.
            stickerFrame.GetComponent<RawImage>().texture = lastBorder;
            stickerNumberText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears and hides the comment field, hides the toggle button and hides the comments by
    /// disabling the Text and zero-scaling the container. It resets the scroll position and the
    /// comments' y to 0, then shows the counts and action buttons.
    /// </summary>
    void ShowFront()
    {
        CancelComment();
        EnableCommentField(false);
        buttonText.text = "ver comentarios";
        buttonText.transform.parent.gameObject.SetActive(false);
        comments.enabled = false;
        commentsContainer.localScale = Vector3.zero;
        stickerimage.enabled = true;
        stickerContainer.GetComponent<RectTransform>().localScale = Vector3.one;
        commentsContainer.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
        comments.GetComponent<RectTransform>().anchoredPosition = new Vector2(comments.GetComponent<RectTransform>().anchoredPosition.x, 0);
        commentCount.transform.parent.gameObject.SetActive(true);
        likesCount.transform.parent.gameObject.SetActive(true);

        desfiarBtn.gameObject.SetActive(true);
        intercambiarBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// The comments container takes the shared scale field, so it matches the current flip: -1
    /// while mirrored during an animated flip, otherwise the last value set.
    /// </summary>
    void ShowBack()
    {
        EnableCommentField(true);
        buttonText.text = "ver sticker";
        buttonText.transform.parent.gameObject.SetActive(true);
        stickerimage.enabled = false;
        commentsContainer.localScale = scale;
        comments.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 1150f);
        comments.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
        comments.enabled = true;
        commentCount.transform.parent.gameObject.SetActive(false);
        likesCount.transform.parent.gameObject.SetActive(false);

        desfiarBtn.gameObject.SetActive(false);
        intercambiarBtn.gameObject.SetActive(false);
    }

    #endregion

    #region Comentarios

    public ScrollRect commentsScrollRect;

    private void LoadComments()
    {
        Request.DoOnServer("api/v1/figuritas/fetchComments/" + stickerId, true, CallbackFetchComments);
    }

    /// <summary>
    /// On success, replaces commentsList with a new list parsed from the JSON array, hands it to
    /// the holder and redraws when it is not empty. On an error the previous list stays. The
    /// loading indicator is removed in both cases.
    /// </summary>
    private void CallbackFetchComments(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            commentsList = new List<Comment>();
            var root = SimpleJSON.JSONNode.Parse(www.text);
            for (int i = 0; i < root.Count; i++)
            {
                Comment c = new Comment();
                c.author = new Author();
                c.id = root[i]["id"].AsInt;
                c.message = root[i]["message"].Value;
                c.author.id = root[i]["author"]["id"].AsInt;
                c.author.username = root[i]["author"]["username"].Value;
                c.author.gender = root[i]["author"]["gender"].Value;
                c.author.email = root[i]["author"]["email"].Value;
                c.author.image = root[i]["author"]["image"].Value;
                commentsList.Add(c);
            }
            currentHolder.AddCommentsToStickerData(commentsList);
            if (commentsList.Count > 0)
            {
                FillComments();
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Each call moves the scrollbar by a tenth of its 0 to 1 range; ScrollUp moves it the other
    /// way.
    /// </summary>
    public void ScrollDown()
    {
        commentsScrollRect.verticalScrollbar.value -= 0.1f;
    }

    public void ScrollUp()
    {
        commentsScrollRect.verticalScrollbar.value += 0.1f;
    }
    #endregion

    #region Sumar o Restar Figuritas

    /// <summary>
    /// Asks the server for users who can be challenged for this sticker. The callback opens the
    /// Desafios scene if any exist and otherwise shows errorMjsD.
    /// </summary>
    public void DesafiarSticker()
    {
        Request.DoOnServer("api/v1/figuritas/usuarios_desafio/" + stickerId, true, AskForFriendCallback);
        Loader.InstanceLoader();
        GoogleAnalyticsV4.instance.LogEvent("Desafios", "Desafio_Generado_StickerFaltante", "cuando se envia un desafio desde un sticker que me falta", 0);
    }
    public GameObject errorMjsD;
    /// <summary>
    /// On a transport error neither the scene nor the message is shown; only the loading indicator
    /// is removed.
    /// </summary>
    private void AskForFriendCallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Users candidates = JsonUtility.FromJson<Users>(www.text);
            if (candidates.users.Length > 0)
            {
                // The sticker id reaches the next scene through the static externalID.
                DesafiosManager.externalID = stickerId;
                FindObjectOfType<InterfaceActions>().ClosePanelAndLoadScene("Desafios");
            }
            else
            {
                errorMjsD.SetActive(true);
            }
        }
        Loader.DestroyLoader();
    }

    /// <summary>
    /// Same flow as the challenge request, but for trades: with candidates it opens Intercambios,
    /// and without them it shows errorMjsI.
    /// </summary>
    public void IntercambiarSticker()
    {
        Loader.InstanceLoader();
        Request.DoOnServer("api/v1/intercambios/usuarios_sugeridos/" + stickerId, true, -1, AskForFriendICallback);
    }
    public GameObject errorMjsI;
    private void AskForFriendICallback(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            Users candidates = JsonUtility.FromJson<Users>(www.text);
            if (candidates.users.Length > 0)
            {
                IntercambiosManager.externalID = stickerId;
                FindObjectOfType<InterfaceActions>().ClosePanelAndLoadScene("Intercambios");
            }
            else
            {
                errorMjsI.SetActive(true);
            }
        }
        Loader.DestroyLoader();
    }

    #endregion
}
