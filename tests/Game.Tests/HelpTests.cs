using System.IO;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 34-38: tutorials, help, language, the back key and the scene helpers.
    public class HelpTests : PlayerTest
    {
        const string Tutorial = "CanvasTutorialHome(Clone)";

        static string TutorialFile(string id) { return File.ReadAllText(Application.persistentDataPath + "/TutorialData-" + id + ".json"); }

        /// <summary>A swipe across the screen, right to left, as a finger does it.</summary>
        static void SwipeLeft()
        {
            Input.mousePosition = new Vector3(900, 900);
            Input.mouseButtonsDown.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsDown.Clear();
            Input.mousePosition = new Vector3(100, 900);
            Input.mouseButtonsUp.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsUp.Clear();
        }

        /// <summary>Logs out and in again through the form.</summary>
        void Relog(string user, string pass)
        {
            Do("call Canvas InterfaceActions.DoLogOut", "set InputUser " + user, "set InputPass " + pass,
                "call Managger Loader.SaveUser", "call Managger Loader.GoToLoader", "wait 5");
        }

        [Fact]
        public void TheMenuTutorialShowsPageByPageOncePerUser()
        {
            LogIn("ana", "ana123");

            Assert.Equal("CanvasTutorialHome 1/3", Text(Tutorial + "/Steps/Page1/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page2/Text"));
            SwipeLeft();
            Assert.Equal("CanvasTutorialHome 2/3", Text(Tutorial + "/Steps/Page2/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page1/Text"));
            Assert.Contains("\"tutorialHome\":\"true\"", TutorialFile("1"));

            // Another user of the device sees it too, and steps past its last page; the first one
            // does not see it again.
            Relog("beto", "beto123");
            Assert.Single(Object.FindObjectsOfType<TutorialManager>());
            Assert.Equal("CanvasTutorialHome 1/3", Text(Tutorial + "/Steps/Page1/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page2/Text"));
            for (int i = 0; i < 3; i++) Do("call " + Tutorial + " TutorialInterfaceController.TutorialControls 1");
            Assert.False(Active(Tutorial));
            Assert.Contains("\"tutorialHome\":\"true\"", TutorialFile("2"));
            Relog("ana", "ana123");
            Assert.Equal("Menu", Scene);
            Assert.False(Active(Tutorial));
        }

        [Fact]
        public void ATutorialLeftOpenWithTheBackKeyLeavesTheNextOneWhole()
        {
            LogIn("ana", "ana123");
            Do("call " + Tutorial + " TutorialInterfaceController.TutorialResetDefoults", "load Desafios", "back", "load Intercambios");

            Assert.Equal("CanvasTutorialIntercambios 1/2", Text("CanvasTutorialIntercambios(Clone)/Steps/Page1/Text"));
            Assert.Null(Text("CanvasTutorialIntercambios(Clone)/Steps/Page2/Text"));
        }

        [Fact]
        public void AButtonTutorialNotSeenYetStillShowsInTheNextSession()
        {
            LogIn("ana", "ana123");
            Assert.Contains("\"tutoPremium\":\"false\"", TutorialFile("1"));

            session.Boot();
            Do("wait 5", "call Canvas InterfaceActions.TutorialCall CanvasTutorialHomePremium");

            Assert.Equal("CanvasTutorialHomePremium 1/2", Text("CanvasTutorialHomePremium(Clone)/Steps/Page1/Text"));
            Assert.Contains("\"tutoPremium\":\"true\"", TutorialFile("1"));
        }

        [Fact]
        public void HelpOpensTheSectionOfItsButtonAndTheAnswersMoveTheLaterQuestions()
        {
            LogIn("ana", "ana123");

            Do("click HelpButton");
            Assert.Equal("Ayuda", Scene);
            Assert.True(Active("PreguntasPaquetes"));
            Assert.False(Active("PreguntasAlbum"));
            var next = (RectTransform)GameObject.Find("Pregunta2").transform;
            Assert.Equal(-170f, next.anchoredPosition.y);

            Do("click Pregunta1");
            Assert.Equal("[PreguntasPaquetesRespuesta1]", Text("PreguntasPaquetes/Content/Respuesta1"));
            Assert.Equal(-370f, next.anchoredPosition.y);
            Do("click Pregunta1");
            Assert.False(Active("Respuesta1"));
            Assert.Equal(-170f, next.anchoredPosition.y);

            // The help button without a section opens none.
            Do("click Volver", "click AyudaButton");
            Assert.Equal("Ayuda", Scene);
            Assert.False(Active("PreguntasPaquetes"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WithPortugueseSavedOrOnThePhoneTheTextsComeInPortuguese(bool saved)
        {
            if (saved) PlayerPrefs.SetInt("lang", 28);
            else Application.systemLanguage = SystemLanguage.Portuguese;
            try
            {
                LogIn("carla", "carla123");

                Assert.Equal("[MenuTitulo pt]", Text("Canvas/Titulo"));
                Assert.Equal("MenuLogo pt", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
                Do("call BuyBar BuyBarController.OpenStickerPackage");
                Assert.Equal("Você não tem mais pacotes\nresgatar seus créditos para mais.", Text("BarPopUp/Message/Text"));
                Do("click AyudaButton");
                Assert.Equal("[SeccionAlbum pt]", Text("Secciones/Panel/Album/Text"));
            }
            finally
            {
                LanguageManager.languageID = -1;
            }
        }

        [Fact]
        public void BackReturnsToTheSceneBeforeAndFromAnOpenSectionToTheAlbum()
        {
            LogIn("ana", "ana123");

            Do("click AyudaButton", "back");
            Assert.Equal("Menu", Scene);
            Do("back");
            Assert.Equal("Menu", Scene);
            Do("call Canvas InterfaceActions.DoLoadScene Perfil", "call Canvas InterfaceActions.DoLoadScene Achievements", "back", "back");
            Assert.Equal("Menu", Scene);

            // In the album, back leaves an open section for the carousel, then the album.
            Do("call Canvas MenuCurrent.CheckAlbum Mi Album", "call SeccionButton(Clone) SeccionButtonInfo.Press", "back");
            Assert.Equal("Album", Scene);
            Assert.Equal("Mi Album", Text("Canvas/AlbumName"));
            Do("back");
            Assert.Equal("Menu", Scene);
        }

        [Fact]
        public void TheSceneHelpersRunTheirFramesWithoutError()
        {
            var log = new StringWriter();
            Debug.Writer = log;
            LogIn("ana", "ana123");
            Do("call AndroidBars AndroidBars.SetPink", "click HelpButton", "wait 2");

            var b = new SkeletonBuilder();
            var canvas = b.Root("Pruebas", typeof(Canvas), typeof(CanvasScaler));
            var templates = b.Hidden(b.Child(canvas, "Plantillas"));
            var item = b.Child(templates, "Item");
            ((RectTransform)item.transform).sizeDelta = new Vector2(600, 100);
            var list = b.Child(canvas, "Lista", typeof(ScrollRect), typeof(VerticalScrollItemsAmountSetter),
                typeof(VerticalScrollSnap), typeof(VerticalScrollElasticBounce));
            list.GetComponent<ScrollRect>().content = (RectTransform)b.Child(list, "Content").transform;
            list.GetComponent<ScrollRect>().viewport = (RectTransform)b.Child(list, "Viewport").transform;
            list.GetComponent<VerticalScrollItemsAmountSetter>().itemPrefab = item;
            list.GetComponent<VerticalScrollItemsAmountSetter>().maxItemsAmount = 7;
            list.GetComponent<VerticalScrollSnap>().activateSnapping = true;
            list.GetComponent<VerticalScrollElasticBounce>().activateBouncer = true;

            var carousel = b.Child(canvas, "Carrusel", typeof(ScrollRect), typeof(ScrollItemsCenterController),
                typeof(ScrollItemsDepthController), typeof(ScrollItemsFadeController), typeof(ScrollItemsSizeController));
            var content = (RectTransform)b.Child(carousel, "Content").transform;
            carousel.GetComponent<ScrollRect>().content = content;
            carousel.GetComponent<ScrollRect>().viewport = (RectTransform)b.Child(carousel, "Viewport").transform;
            ((RectTransform)carousel.GetComponent<ScrollRect>().viewport).anchoredPosition = new Vector2(100, 0);
            for (int i = 0; i < 3; i++)
            {
                var coin = b.Child(content.gameObject, "Item" + i, typeof(CoinIconData)).GetComponent<CoinIconData>();
                ((RectTransform)coin.transform).anchoredPosition = new Vector2(300 * i, 0);
                coin.coinsImagesArray = new[] { b.Child(coin.gameObject, "Coin", typeof(Image)).GetComponent<Image>() };
            }
            carousel.GetComponent<ScrollItemsCenterController>().activateCenterItem = true;
            carousel.GetComponent<ScrollItemsDepthController>().activateDepthDistance = true;
            carousel.GetComponent<ScrollItemsFadeController>().activateFadeDistance = true;
            carousel.GetComponent<ScrollItemsSizeController>().activateResizeDistance = true;

            var friends = b.Child(canvas, "Amigos", typeof(AmigosButtonControler)).GetComponent<AmigosButtonControler>();
            friends.center = (RectTransform)b.Child(friends.gameObject, "Centro").transform;
            friends.Buttons = new[] { (RectTransform)b.Child(friends.gameObject, "Amigo", typeof(Image)).transform };
            friends.Buttons[0].anchoredPosition = new Vector2(216, 0);

            var snap = b.Child(canvas, "Snap", typeof(VerticalSnap)).GetComponent<VerticalSnap>();
            snap.panel = (RectTransform)b.Child(snap.gameObject, "Panel").transform;
            snap.center = (RectTransform)b.Child(snap.gameObject, "Centro").transform;
            snap.bttns = new RectTransform[2];
            for (int i = 0; i < 2; i++)
            {
                snap.bttns[i] = (RectTransform)b.Child(snap.panel.gameObject, "Boton" + i, typeof(ScrollRect)).transform;
                snap.bttns[i].anchoredPosition = new Vector2(0, -400 * i);
            }

            var swipe = b.Child(canvas, "Sobre", typeof(AudioSource), typeof(SwipeMgr));
            bool opened = false;
            b.Child(swipe, "Cerrado", typeof(Button), typeof(Animator)).GetComponent<Button>().onClick.AddListener(() => opened = true);
            var slider = b.Child(canvas, "Cantidad", typeof(CustomizeSliderController)).GetComponent<CustomizeSliderController>();
            slider.sliderScript = b.Child(slider.gameObject, "Slider", typeof(Slider)).GetComponent<Slider>();
            slider.signShowerObject = b.Child(slider.gameObject, "Sign", typeof(SignController)).GetComponent<SignController>();
            slider.signShowerObject.signText = b.Child(slider.signShowerObject.gameObject, "Text", typeof(Text)).GetComponent<Text>();
            var toggle = b.Child(canvas, "Filtro", typeof(Toggle), typeof(ItemTextChange));
            toggle.GetComponent<Toggle>().isOn = true;
            b.Child(toggle, "Label", typeof(Text));
            b.Child(b.Child(canvas, "Estrellas", typeof(Animator), typeof(StarsAnimation)), "Estrella");
            b.Child(canvas, "Comprar", typeof(Animator), typeof(buttonCompraAnimation)).GetComponent<buttonCompraAnimation>().maxTime = 3;
            b.Root("Sistema", typeof(FpsController), typeof(AllocatedMemoryCleaner), typeof(SetDebbugs)).GetComponent<FpsController>().frameRate = 30;
            b.Root("Musica", typeof(MusicManagger));
            b.Finish();
            Object.Instantiate(Resources.Load("LunaParticle"), canvas.transform);

            PlayerLoop.RunFrame();
            slider.SetMinMaxValue(1, 10);
            slider.SetSelectedValue(4);
            Input.mousePosition = new Vector3(0, 900);
            Input.mouseButtonsDown.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsDown.Clear();
            Input.mousePosition = new Vector3(1000, 900);
            Input.mouseButtonsUp.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsUp.Clear();
            Do("wait 2");

            Assert.True(!log.ToString().Contains("[Exception]"), log.ToString());
            Assert.Equal(7, content.parent.parent.Find("Lista/Content").childCount);
            Assert.Equal(100f, content.anchoredPosition.x);
            Assert.Equal("Item0", content.GetChild(2).name);
            Assert.Equal(1.1f, friends.Buttons[0].localScale.x, 3);
            Assert.True(snap.bttns[0].GetComponent<ScrollRect>().enabled);
            Assert.False(snap.bttns[1].GetComponent<ScrollRect>().enabled);
            Assert.True(opened);
            Assert.Equal("4", slider.signShowerObject.signText.text);
            Assert.False(toggle.GetComponent<Toggle>().interactable);
            Assert.False(Active("Estrellas"));
            Assert.False(Active("LunaParticle(Clone)"));
            Assert.Equal(30, Application.targetFrameRate);
            Do("load Menu");
            Assert.True(Active("Musica"));
        }
    }
}
