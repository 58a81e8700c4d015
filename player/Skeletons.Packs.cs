// Skeletons of the packs, credits exchange and progress pieces (jobs 15-17).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>What an animation clip keys in its state: objects shown or hidden on entering it.</summary>
        sealed class ClipKeys : StateMachineBehaviour
        {
            public GameObject[] show = new GameObject[0];
            public GameObject[] hide = new GameObject[0];

            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                foreach (var go in hide) go.SetActive(false);
                foreach (var go in show) go.SetActive(true);
            }
        }

        /// <summary>The pack window: entering it shows the closed pack; a long swipe on the pack
        /// (SwipeMgr, which takes the closed pack as the window's first child) sets "Open", whose
        /// clip tears it and shows the five stickers, then the buttons; "GoingOut" hides it.</summary>
        static void PackWindow(SkeletonBuilder b, OpenStickerPackController window)
        {
            var go = window.gameObject;
            window.stickerPackClosed = b.Hidden(b.Child(go, "StickerPackClosed", typeof(Image), typeof(Button), typeof(Animator))).GetComponent<RectTransform>();
            var open = b.Hidden(b.Child(go, "StickerPackOpen"));
            window.stickerPackOpen = open.GetComponent<RectTransform>();
            window.stickerInPack = new StickerPackSticker[5];
            for (int i = 0; i < 5; i++)
            {
                var slot = b.Child(open, "Sticker" + (i + 1), typeof(Image), typeof(StickerPackSticker)).GetComponent<StickerPackSticker>();
                slot.stickerImage = b.Hidden(b.Child(slot.gameObject, "Image", typeof(Image))).GetComponent<Image>();
                slot.stickerNumberText = Label(b, slot.gameObject, "Number");
                b.Hidden(slot.stickerNumberText.gameObject);
                window.stickerInPack[i] = slot;
            }
            window.closingButton = b.Hidden(b.Child(go, "CloseButton", typeof(Button))).GetComponent<Button>();
            window.goToStickersBtn = b.Hidden(b.Child(go, "GoToStickersButton", typeof(Button))).GetComponent<Button>();
            window.openAnotherPackageBtn = b.Hidden(b.Child(go, "OpenAnotherButton", typeof(Button))).GetComponent<Button>();

            var anim = Anim(go, "OpenPackage");
            window.myAnimator = anim;
            anim.AddStateBehaviour("OpenPackage", ScriptableObject.CreateInstance<OpenPackageAnimationSCtrl>());
            // The closed pack's OnClick in the scene.
            window.stickerPackClosed.GetComponent<Button>().onClick.AddListener(() => anim.SetTrigger("Open"));
            anim.AddTransition("Open", "OpenStickers");
            var tear = ScriptableObject.CreateInstance<ClipKeys>();
            tear.hide = new[] { window.stickerPackClosed.gameObject };
            tear.show = new[] { open };
            anim.AddStateBehaviour("OpenStickers", tear);
            anim.AddStateBehaviour("OpenStickers", ScriptableObject.CreateInstance<ActivatingCloseButton>());
            anim.AddTransition("GoingOut", "GoingOut");
            anim.AddStateBehaviour("GoingOut", ScriptableObject.CreateInstance<ClosingOpenStickersPack>());
        }

        /// <summary>The packs shop panel: price, slider, total, exchange and buy-credits buttons; its
        /// messages go to the bar's popup, which stays up when the exchange closes the shop.</summary>
        static void PacksMenu(SkeletonBuilder b, BuyBarController bar)
        {
            var go = bar.stickerPackMenuScreen;
            var menu = go.AddComponent<PacksMenuController>();
            menu.PriceBarAsset = Sign(b, go, "PriceBar");
            menu.questionTextAsset = Label(b, go, "Question");
            menu.notEnoughCreditsTextAsset = Label(b, go, "NotEnoughCredits");
            var selector = b.Child(go, "AmountSelector", typeof(CustomizeSliderController)).GetComponent<CustomizeSliderController>();
            selector.signShowerObject = Sign(b, selector.gameObject, "Amount");
            selector.sliderScript = b.Child(selector.gameObject, "Slider", typeof(Slider)).GetComponent<Slider>();
            menu.buyBarAmountSelector = selector;
            menu.totalCreditsAmountAsset = Sign(b, go, "TotalCredits");
            menu.buttonAssetBuyStickerPack = Sign(b, go, "ExchangeButton", true).GetComponent<Button>();
            menu.buttonAssetBuyCredits = Sign(b, go, "BuyCreditsButton", true).GetComponent<Button>();
            menu.popUpController = bar.popUpPanel;
            menu.waitingPanel = b.Hidden(b.Child(go, "ExchangeWaiting")).GetComponent<RectTransform>();
            menu.parentForAnim = b.Child(go, "StarsParent", typeof(Animator));
            menu.starsPrefab = Resources.Load<GameObject>("PackStars");
        }

        /// <summary>The level widget of the scenes with the buy bar: level, badge, points and bar.</summary>
        static void LevelProgress(SkeletonBuilder b, GameObject canvas)
        {
            var go = b.Child(canvas, "LevelProgress", typeof(LevelProgressController));
            var level = go.GetComponent<LevelProgressController>();
            level.levelText = Label(b, go, "Level");
            level.progressText = Label(b, go, "Points");
            level.rank = b.Child(go, "Badge", typeof(Image)).GetComponent<Image>();
            b.Sized(level, "rankColor", 5);
            level.progressBar = b.Child(go, "ProgressBar", typeof(Slider)).GetComponent<Slider>();
            level.force = 5;
            level.parentForAnim = b.Child(go, "StarsParent", typeof(Animator));
            level.starsPrefab = Resources.Load<GameObject>("PackStars");
        }

        /// <summary>The stars burst shown on a gain: StarsAnimation ends it after a moment.</summary>
        static void StarsPrefab(SkeletonBuilder b)
        {
            var go = b.Prefab("PackStars", typeof(Animator), typeof(StarsAnimation));
            for (int i = 1; i <= 3; i++) b.Child(go, "Star" + i, typeof(Image));
        }
    }
}
