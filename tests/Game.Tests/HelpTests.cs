/*
 * Tests tutorials, the help screen, language choice, the back key and the scene helpers, mostly by
 * stepping the player loop through `Do` commands after a login. Tutorial progress is checked both
 * on screen and in the per-user JSON file saved under persistentDataPath. Raw input is driven by
 * hand in two places, `SwipeLeft` and the held Escape key. Each of these sets the input state for
 * one frame and clears it before the next frame runs.
 */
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
        /// <summary>
        /// The name Unity gives to the instantiated home tutorial canvas.
        /// </summary>
        const string Tutorial = "CanvasTutorialHome(Clone)";

        /// <summary>
        /// The tutorial state is saved per user id, so "1" and "2" are two different users' files.
        /// </summary>
        static string TutorialFile(string id) { return File.ReadAllText(Application.persistentDataPath + "/TutorialData-" + id + ".json"); }

        /// <summary>A swipe across the screen, right to left, as a finger does it.</summary>
        static void SwipeLeft()
        {
            // The press is placed at x 900 and the release at x 100, 800 pixels leftwards, in
            // separate frames.
            Input.mousePosition = new Vector3(900, 900);
            Input.mouseButtonsDown.Add(0);
            // Each set is cleared after its frame so the press or release is seen only once.
            PlayerLoop.RunFrame();
            Input.mouseButtonsDown.Clear();
            Input.mousePosition = new Vector3(100, 900);
            Input.mouseButtonsUp.Add(0);
            PlayerLoop.RunFrame();
            Input.mouseButtonsUp.Clear();
        }

        [Fact]
        public void TheMenuTutorialShowsPageByPageOncePerUser()
        {
            LogIn("ana", "ana123");

            // Only the current page exists; the next page reads as null until it is reached.
            Assert.Equal("CanvasTutorialHome 1/3", Text(Tutorial + "/Steps/Page1/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page2/Text"));
            SwipeLeft();
            Assert.Equal("CanvasTutorialHome 2/3", Text(Tutorial + "/Steps/Page2/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page1/Text"));
            // The seen flag is saved as soon as the tutorial shows.
            Assert.Contains("\"tutorialHome\":\"true\"", TutorialFile("1"));

            // Another user of the device sees it too, and steps past its last page; the first one
            // does not see it again.
            LogInAgainAs("beto", "beto123");
            // Logging in again must not leave a second tutorial manager behind.
            Assert.Single(Object.FindObjectsOfType<TutorialManager>());
            Assert.Equal("CanvasTutorialHome 1/3", Text(Tutorial + "/Steps/Page1/Text"));
            Assert.Null(Text(Tutorial + "/Steps/Page2/Text"));
            // Three steps forward from page 1 of 3 go past the last page and close the tutorial.
            for (int i = 0; i < 3; i++) Do("call " + Tutorial + " TutorialInterfaceController.TutorialControls 1");
            Assert.False(Active(Tutorial));
            Assert.Contains("\"tutorialHome\":\"true\"", TutorialFile("2"));
            LogInAgainAs("ana", "ana123");
            // ana has already seen it, so the menu opens without it.
            Assert.Equal("Menu", Scene);
            Assert.False(Active(Tutorial));
        }

        [Fact]
        public void ATutorialLeftOpenWithTheBackKeyLeavesTheNextOneWhole()
        {
            LogIn("ana", "ana123");
            // Resets the tutorials, leaves the next tutorial open with back, then loads
            // Intercambios.
            Do("call " + Tutorial + " TutorialInterfaceController.TutorialResetDefoults", "load Desafios", "back", "load Intercambios");

            // The tutorial starts whole on page 1, with no page 2 left over.
            Assert.Equal("CanvasTutorialIntercambios 1/2", Text("CanvasTutorialIntercambios(Clone)/Steps/Page1/Text"));
            Assert.Null(Text("CanvasTutorialIntercambios(Clone)/Steps/Page2/Text"));
        }

        [Fact]
        public void AButtonTutorialNotSeenYetStillShowsInTheNextSession()
        {
            LogIn("ana", "ana123");
            // The premium tutorial has not been seen at login.
            Assert.Contains("\"tutoPremium\":\"false\"", TutorialFile("1"));

            // Boots the session again on the same data, so the saved file carries over.
            session.Boot();
            // The wait lets the boot settle before the tutorial is called.
            Do("wait 5", "call Canvas InterfaceActions.TutorialCall CanvasTutorialHomePremium");

            Assert.Equal("CanvasTutorialHomePremium 1/2", Text("CanvasTutorialHomePremium(Clone)/Steps/Page1/Text"));
            // Showing the tutorial marks it seen in the saved file.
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
            // Pregunta2 starts at y -170.
            Assert.Equal(-170f, next.anchoredPosition.y);

            Do("click Pregunta1");
            Assert.Equal("[PreguntasPaquetesRespuesta1]", Text("PreguntasPaquetes/Content/Respuesta1"));
            // An open answer pushes the next question 200 down, to -370.
            Assert.Equal(-370f, next.anchoredPosition.y);
            Do("click Pregunta1");
            Assert.False(Active("Respuesta1"));
            // Closing it hides the answer and restores -170.
            Assert.Equal(-170f, next.anchoredPosition.y);

            // The help button without a section opens none.
            Do("click Volver", "click AyudaButton");
            Assert.Equal("Ayuda", Scene);
            // The plain help button opens Ayuda with no section shown.
            Assert.False(Active("PreguntasPaquetes"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WithPortugueseSavedOrOnThePhoneTheTextsComeInPortuguese(bool saved)
        {
            // 28 is the saved language value this test uses for Portuguese.
            if (saved) PlayerPrefs.SetInt("lang", 28);
            else Application.systemLanguage = SystemLanguage.Portuguese;
            try
            {
                LogIn("carla", "carla123");

                Assert.Equal("[MenuTitulo pt]", Text("Canvas/Titulo"));
                Assert.Equal("MenuLogo pt", GameObject.Find("Logo").GetComponent<Image>().sprite.name);
                Do("call BuyBar BuyBarController.OpenStickerPackage");
                // The popup text itself is in Portuguese.
                Assert.Equal("Você não tem mais pacotes\nresgatar seus créditos para mais.", Text("BarPopUp/Message/Text"));
                Do("click AyudaButton");
                Assert.Equal("[SeccionAlbum pt]", Text("Secciones/Panel/Album/Text"));
            }
            finally
            {
                // The language id is static and would carry into later tests, so it is reset.
                LanguageManager.languageID = -1;
            }
        }

        [Fact]
        public void BackReturnsToTheSceneBeforeAndFromAnOpenSectionToTheAlbum()
        {
            LogIn("ana", "ana123");

            Do("click AyudaButton", "back");
            // One back from Ayuda returns to Menu, and back on Menu stays there.
            Assert.Equal("Menu", Scene);
            Do("back");
            Assert.Equal("Menu", Scene);
            // Two backs undo two scene loads.
            Do("call Canvas InterfaceActions.DoLoadScene Perfil", "call Canvas InterfaceActions.DoLoadScene Achievements", "back", "back");
            Assert.Equal("Menu", Scene);

            // Held down for two frames, the key goes back one scene.
            Do("call Canvas InterfaceActions.DoLoadScene Perfil", "call Canvas InterfaceActions.DoLoadScene Achievements");
            Input.keysDown.Add(KeyCode.Escape);
            Input.keysHeld.Add(KeyCode.Escape);
            // The first frame sees the key down and held, the second sees it only held, and it
            // still goes back only once.
            PlayerLoop.RunFrame();
            Input.keysDown.Clear();
            PlayerLoop.RunFrame();
            Input.keysHeld.Clear();
            Assert.Equal("Perfil", Scene);
            // Returns to Menu for the album part.
            Do("back");

            // In the album, back leaves an open section for the carousel, then the album.
            Do("call Canvas MenuCurrent.CheckAlbum Mi Album", "call SeccionButton(Clone) SeccionButtonInfo.Press", "back");
            // The first back closes the open section but stays in Album.
            Assert.Equal("Album", Scene);
            Assert.Equal("Mi Album", Text("Canvas/AlbumName"));
            Do("back");
            Assert.Equal("Menu", Scene);
        }

        [Fact]
        public void TheSceneHelpersRunInTheirScenesOnATapOrASwipe()
        {
            var log = new StringWriter();
            // Captures the log so the final assert can look for exceptions.
            Debug.Writer = log;
            LogIn("ana", "ana123");
            Do("call AndroidBars AndroidBars.SetPink", "load MyFriends");

            // A tap drops the touch particle, which fades and goes.
            session.settleSeconds = 0.5f;
            Do("click ButtonChallenge");
            Assert.True(Active("LunaParticle(Clone)"));
            session.settleSeconds = 1f;
            // One second is enough for the particle to fade and be destroyed.
            Do("wait 1");
            Assert.False(Active("LunaParticle(Clone)"));

            // A swipe off the slots: the nearest friend comes to the centre, on top, whole and
            // clear; the others are smaller and faded.
            Do("drag Item1 BuyBar/Packs");
            var content = GameObject.Find("Item0").transform.parent;
            // The last child is drawn on top, so the centred friend must be last.
            var centred = content.GetChild(content.childCount - 1);
            // The centred friend's x must match the carousel's exactly.
            Assert.Equal(GameObject.Find("Carousel").transform.position.x, centred.position.x, 0);
            foreach (var friend in content.GetComponentsInChildren<FriendController>())
            {
                bool isCentred = friend.transform == centred;
                // Only the centred friend keeps full scale and full opacity.
                Assert.Equal(isCentred, friend.transform.localScale.x == 1f);
                Assert.Equal(isCentred, friend.friendFoto.color.a == 1f);
            }
            // On failure, the message shows the whole log.
            Assert.True(!log.ToString().Contains("[Exception]"), log.ToString());
        }
    }
}
