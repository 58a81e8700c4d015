// The table of scene and prefab skeletons: for each scene the game loads, the named GameObjects
// (as the code finds them) with the project's components on them; for each prefab that
// Resources.Load hands out, its skeleton. None of the scenes' art is here: it is all blank.
// The scenes of each area are in the Skeletons.*.cs files beside this one.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        static readonly Dictionary<string, Action<SkeletonBuilder>> scenes = new Dictionary<string, Action<SkeletonBuilder>>
        {
            { "Splash", Splash },
            { "LogIn", LogIn },
            { "Loading", Loading },
            { "Menu", Menu },
            { "MyFriends", MyFriends },
            { "Intercambios", Intercambios },
            { "Desafios", Desafios },
            { "Notifications", Notifications },
            { "Perfil", Perfil },
            { "Trivia", Trivia },
            { "Album", AlbumScene },
            { "My Stickers", MyStickersScene },
            { "Ayuda", Ayuda },
            { "Achievements", Achievements },
        };

        static readonly Dictionary<string, Action<SkeletonBuilder>> prefabs = new Dictionary<string, Action<SkeletonBuilder>>
        {
            { "ErrorMsj", b => ErrorMsjPrefab(b, "ErrorMsj") },
            { "ErrorMsjMail", b => ErrorMsjPrefab(b, "ErrorMsjMail") },
            { "Loading", LoadingPrefab },
            { "PremiumMng", PremiumMngPrefab },
            { "NotificationCard", NotificationCardPrefab },
            { "PackStars", StarsPrefab },
            { "CanvasTutorialHome", b => TutorialPrefab(b, "CanvasTutorialHome", 3) },
            { "CanvasTutorialDesafios", b => TutorialPrefab(b, "CanvasTutorialDesafios", 2) },
            { "CanvasTutorialIntercambios", b => TutorialPrefab(b, "CanvasTutorialIntercambios", 2) },
            { "CanvasTutorialPerfilMain", b => TutorialPrefab(b, "CanvasTutorialPerfilMain", 2) },
            { "CanvasTutorialFiguritasMain", b => TutorialPrefab(b, "CanvasTutorialFiguritasMain", 2) },
            { "CanvasMainLogros", b => TutorialPrefab(b, "CanvasMainLogros", 2) },
            { "CanvasTutorialNotifications", b => TutorialPrefab(b, "CanvasTutorialNotifications", 2) },
            { "CanvasMainCreditos", b => TutorialPrefab(b, "CanvasMainCreditos", 2) },
            { "CanvasTutorialHomeCanjearPaquete", b => TutorialPrefab(b, "CanvasTutorialHomeCanjearPaquete", 2) },
            { "CanvasTutorialHomePremium", b => TutorialPrefab(b, "CanvasTutorialHomePremium", 2) },
            { "CanvasTutorialPerfilRanking", b => TutorialPrefab(b, "CanvasTutorialPerfilRanking", 2) },
            { "CanvasTutorialPerfilEdit", b => TutorialPrefab(b, "CanvasTutorialPerfilEdit", 2) },
            { "LunaParticle", LunaParticlePrefab },
            { "FriendStickersItem", FriendStickersItemPrefab },
            { "SeccionButton", SeccionButtonPrefab },
            { "SeccionBullet", SeccionBulletPrefab },
        };

        public static void Register()
        {
            SceneManager.scenesInBuild.Clear();
            SceneManager.scenesInBuild.AddRange(scenes.Keys);
            SceneManager.sceneBuilder = name =>
            {
                Action<SkeletonBuilder> build;
                if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Scene '" + name + "' has no skeleton"); return; }
                var b = new SkeletonBuilder();
                build(b);
                b.Finish();
            };
            foreach (var p in prefabs)
            {
                var build = p.Value;
                Resources.RegisterPrefab(p.Key, () =>
                {
                    var b = new SkeletonBuilder();
                    build(b);
                    return b.FinishPrefab();
                });
            }
        }

        // -------- shared pieces

        /// <summary>A text object.</summary>
        static Text Label(SkeletonBuilder b, GameObject parent, string name)
        {
            return b.Child(parent, name, typeof(Text)).GetComponent<Text>();
        }

        /// <summary>A sign: SignController with its Text and Image (and a Button, for popups).</summary>
        static SignController Sign(SkeletonBuilder b, GameObject parent, string name, bool button = false)
        {
            var go = b.Child(parent, name, typeof(Image), typeof(SignController));
            if (button) go.AddComponent<Button>();
            var sign = go.GetComponent<SignController>();
            sign.signText = Label(b, go, "Text");
            return sign;
        }

        /// <summary>The message popup (PopUpController), saved hidden.</summary>
        static PopUpController PopUp(SkeletonBuilder b, GameObject parent, string name)
        {
            var go = b.Hidden(b.Child(parent, name, typeof(PopUpController)));
            var popUp = go.GetComponent<PopUpController>();
            popUp.popUpMessage = Sign(b, go, "Message");
            popUp.buttonSign = Sign(b, go, "MainButton", true);
            popUp.closeBtn = b.Child(go, "CloseButton", typeof(Button));
            // The scene's button closes the popup, as OnDisable sets it back to after each show.
            popUp.buttonSign.GetComponent<Button>().onClick.AddListener(popUp.ClosePopUp);
            return popUp;
        }

        /// <summary>A scene's Canvas with its InterfaceActions (among the components given): the
        /// popup, the fade panel with its centre button, and the particle a touch drops (one a
        /// tap).</summary>
        static GameObject SceneCanvas(SkeletonBuilder b, params Type[] components)
        {
            var canvas = b.Root("Canvas", components);
            var actions = canvas.GetComponent<InterfaceActions>();
            actions.particleCooldown = 0.1f;
            actions.doTouchAnimation = true;
            actions.popUp = PopUp(b, canvas, "PopUp");
            actions.blackPanel2 = b.Hidden(b.Child(canvas, "BlackPanel2", typeof(Animator)));
            b.Child(actions.blackPanel2, "CenterButton");
            return canvas;
        }

        /// <summary>An Animator that enters its default state and calls the given behaviours there.</summary>
        static Animator Anim(GameObject go, string defaultState = null)
        {
            var anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            anim.defaultState = defaultState;
            return anim;
        }

        // -------- prefabs

        /// <summary>A message with its OK button (ErrorMsj), under either of its names.</summary>
        static void ErrorMsjPrefab(SkeletonBuilder b, string name)
        {
            var go = b.Prefab(name, typeof(ErrorMsj));
            Label(b, go, "Message");
            b.Child(go, "OkButton", typeof(Button));
        }

        static void LoadingPrefab(SkeletonBuilder b)
        {
            var go = b.Prefab("Loading", typeof(Image));
            Label(b, go, "Cargando");
        }

        /// <summary>A tutorial overlay: a step with its pages, and the "Interactuable" child that is
        /// no step.</summary>
        static void TutorialPrefab(SkeletonBuilder b, string name, int pages)
        {
            var go = b.Prefab(name, typeof(Canvas), typeof(BoxCollider2D), typeof(TutorialInterfaceController), typeof(SwipeForTutorials));
            // The overlay covers the screen: a swipe anywhere turns its pages.
            go.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, Screen.height);
            go.GetComponent<BoxCollider2D>().offset = new Vector2(Screen.width, Screen.height) / 2;
            // The coins prefab that CashAnimation shows is an asset of its own, not a child (a
            // child would count as a step).
            go.GetComponent<TutorialInterfaceController>().cashPrefab = b.Prefab(name + "Cash", typeof(Image));
            var step = b.Child(go, "Steps");
            for (int i = 1; i <= pages; i++) Label(b, b.Child(step, "Page" + i), "Text").text = name + " " + i + "/" + pages;
            b.Child(go, "Interactuable", typeof(Button));
        }

        // -------- start and session

        static void Splash(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas));
            var anim = Anim(b.Child(canvas, "Splash"), "Splash");
            anim.AddStateBehaviour("Splash", ScriptableObject.CreateInstance<LoadLogIn>());
            // The app-wide pieces the first scene starts: the frame cap and the music (both stay
            // for the session), the logger switch, and the memory cleaner of this scene.
            b.Root("Sistema", typeof(FpsController), typeof(SetDebbugs)).GetComponent<FpsController>().frameRate = 30;
            b.Root("Musica", typeof(MusicManagger), typeof(AudioSource));
            b.Root("MemoryCleaner", typeof(AllocatedMemoryCleaner));
        }

        static void LogIn(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas));
            // The Managger stays for the whole session (Loader keeps it); its tag lets LogOut destroy it.
            var managger = b.Root("Managger", typeof(Loader), typeof(AutoLog), typeof(InterfaceActions),
                typeof(CheckForCountry), typeof(CheckForCarrier), typeof(CheckForAlbum), typeof(StaticCorrutine), typeof(BackBtnFixAlbum), typeof(DeviceBackBtn), typeof(IsNewUser));
            managger.tag = "DontDestroyTag";
            var loader = managger.GetComponent<Loader>();
            var form = b.Child(canvas, "LoginForm", typeof(Animator));
            loader.iUser = b.Child(form, "InputUser", typeof(InputField)).GetComponent<InputField>();
            loader.iPass = b.Child(form, "InputPass", typeof(InputField)).GetComponent<InputField>();
            var autoLog = managger.GetComponent<AutoLog>();
            autoLog.loginAnim = form.GetComponent<Animator>();
            autoLog.loginAnim.AddTransition("makeAnim", "ShowLogin");

            var actions = managger.GetComponent<InterfaceActions>();
            actions.particleCooldown = 1f;
            SkeletonBuilder.Wire(actions, "username", loader.iUser);
            SkeletonBuilder.Wire(actions, "password", loader.iPass);
            var forgot = b.Child(canvas, "ForgotPassword");
            SkeletonBuilder.Wire(actions, "emailForgorPassword", b.Child(forgot, "InputEmailForgot", typeof(InputField)).GetComponent<InputField>());
            actions.popUp = PopUp(b, canvas, "PopUp");
            // The Managger's own fade panel goes with it from scene to scene (FindObjectOfType
            // finds the Managger's InterfaceActions first, as in CheckForAlbum.SetAlbumData).
            actions.blackPanel2 = b.Hidden(b.Child(managger, "BlackPanel2", typeof(Animator)));
            b.Child(actions.blackPanel2, "CenterButton");

            var logInMng = b.Root("LogInMng", typeof(LogInMng)).GetComponent<LogInMng>();
            logInMng.managger = loader;
            Registration(b, canvas, form, actions, logInMng);
        }

        static void Loading(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas));
            var screen = b.Root("LoadingManagger", typeof(LoadingScreen)).GetComponent<LoadingScreen>();
            screen.lerpSpeed = 2f;
            screen.barraFill = b.Child(canvas, "BarraFill", typeof(Image)).GetComponent<Image>();
            screen.loadingText = Label(b, canvas, "LoadingText");
            screen.loadingLanguageText = screen.loadingText.gameObject.AddComponent<LanguageUILabel>();
            // One text for each stage of the chain (ChangeTextFile moves on once per stage).
            b.Sized(screen.loadingLanguageText, "textArray", 8);
            screen.tutorial = b.Hidden(b.Root("TutorialManager", typeof(TutorialManager)));
            // It stays for the session, as the Managger does, and LogOut destroys it with its tag.
            screen.tutorial.tag = "DontDestroyTag";
        }

        static void Menu(SkeletonBuilder b)
        {
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions), typeof(MenuCurrent));

            BuyBar(b, canvas);
            MenuNotifications(b, canvas);
            MenuHelp(b, canvas);
        }

        /// <summary>The buy bar with its shop panels, the pack window and the packs menu, and the
        /// level widget beside it, in the scenes that show it.</summary>
        static BuyBarController BuyBar(SkeletonBuilder b, GameObject canvas)
        {
            var barGo = b.Child(canvas, "BuyBar", typeof(Animator), typeof(BuyBarController));
            // The bar sits at the bottom of the screen; the pack window over the screen's middle.
            barGo.transform.localPosition = new Vector3(Screen.width / 2, 100);
            var bar = barGo.GetComponent<BuyBarController>();
            bar.userStickerPacksText = Label(b, barGo, "Packs");
            bar.userCreditsText = Label(b, barGo, "Credits");
            bar.timeLeftToGetMoreCreditsText = Label(b, barGo, "TimeForCredits");
            bar.bePremiumButton = b.Child(barGo, "BePremium", typeof(Button)).GetComponent<Button>();
            bar.imPremiumButton = b.Child(barGo, "ImPremium", typeof(Button)).GetComponent<Button>();
            bar.popUpPanel = PopUp(b, barGo, "BarPopUp");
            bar.stickerPackMenuScreen = b.Hidden(b.Child(barGo, "StickerPackMenu"));
            bar.iAmPremiumPackMenuScreen = b.Hidden(b.Child(barGo, "IAmPremiumMenu"));
            bar.purchaseSuscriptionMenuController = b.Hidden(b.Child(barGo, "PurchaseSuscriptionMenu"));
            bar.purchaseCoinsMenuController = b.Hidden(b.Child(barGo, "PurchaseCoinsMenu"));
            bar.suscriptionValidationForm = b.Hidden(b.Child(barGo, "SuscriptionValidationForm"));
            bar.buyController = b.Hidden(b.Child(barGo, "BuyController"));
            bar.openStickerPackWindow = b.Hidden(b.Child(barGo, "StickerPackageAperture", typeof(OpenStickerPackController), typeof(AudioSource), typeof(SwipeMgr)))
                .GetComponent<OpenStickerPackController>();
            bar.openStickerPackWindow.transform.localPosition = new Vector3(0, Screen.height / 2 - 100);
            Shop(b, bar);
            PackWindow(b, bar.openStickerPackWindow);
            PacksMenu(b, bar);
            LevelProgress(b, canvas);
            return bar;
        }
    }
}
