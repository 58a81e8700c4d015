/*
 * Covers the session lifecycle through the PlayerTest harness. Boot starts from the splash, LogIn,
 * TypeLogIn and LogInAgainAs drive the login form, and Do runs scripted steps such as waits in
 * seconds, pushes and network switches. Tests read state from the screen's texts, from PlayerPrefs
 * where the credentials are kept, and from the fake server's user records. Whether "user" and
 * "pass" are saved in PlayerPrefs decides if Boot stops at the form or logs in by itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // Jobs 1-4: start, log in, the menu's buy bar, log out, forgot password, re-login, no network.
    public class SessionTests : PlayerTest
    {
        [Fact]
        public void SplashOpensLogInWithTheFormAndSavedCredentialsLogInByThemselves()
        {
            session.Boot();
            // With nothing saved, the splash leads to the LogIn scene with its form showing.
            Assert.Equal("LogIn", Scene);
            Assert.True(Active("InputUser"));

            PlayerPrefs.SetString("user", "beto");
            PlayerPrefs.SetString("pass", "beto123");
            // The second Boot finds the saved "user" and "pass" and skips the form. The wait lets
            // the loading chain reach the Menu.
            session.Boot();
            Do("wait 5");

            Assert.Equal("Menu", Scene);
            Assert.Equal("1", Text("BuyBar/Packs"));
        }

        [Fact]
        public void LogInRunsTheLoadingChainToTheMenu()
        {
            // LogIn returns the harness output, which logs each scene change as "scene A -> B".
            var output = LogIn("ana", "ana123");

            Assert.Contains("scene Loading -> Menu", output);
            Assert.Equal("3", Text("BuyBar/Packs"));
            Assert.Equal("120", Text("BuyBar/Credits"));
            Assert.Equal("ana", PlayerPrefs.GetString("user"));
            // Logging in sends the device's OneSignal player id to the server's user record.
            Assert.Equal(OneSignal.PlayerId, ServerUser("ana").OneSignalId);
            Assert.NotEmpty(Desafios.rankUsers);
            // The profile picture is written to disk under dataPath as ProfilePic_01.png.
            Assert.True(System.IO.File.Exists(dataPath + "/ProfilePic_01.png"));
        }

        [Theory]
        [InlineData("ana", "mala", "Contraseña incorrecta")]
        [InlineData("nadie", "x", "Cuenta incorrecta")]
        public void AWrongPasswordOrUnknownUserShowsItsMessage(string user, string pass, string message)
        {
            LogIn(user, pass);

            // A failed login stays on the Loading scene with the server's message. ResetAfterError
            // returns to LogIn and leaves no user saved.
            Assert.Equal("Loading", Scene);
            Assert.Equal(message, Text("ErrorMsj(Clone)/Message"));
            Do("call ErrorMsj(Clone) ErrorMsj.ResetAfterError");
            Assert.Equal("LogIn", Scene);
            Assert.Equal("", PlayerPrefs.GetString("user"));
        }

        [Fact]
        public void AProfilePictureThatFailsToDownloadKeepsTheOldOneAndIsTriedAgain()
        {
            LogIn("ana", "ana123");
            // The bytes are kept so they can be compared after the failed download.
            var picture = System.IO.File.ReadAllBytes(dataPath + "/ProfilePic_01.png");
            // The server names a picture it does not serve.
            ServerUser("ana").Image = "fotos/ana.png";
            LogInAgainAs("ana", "ana123");

            Assert.Equal("Menu", Scene);
            // The failed download must not overwrite the old file.
            Assert.Equal(picture, System.IO.File.ReadAllBytes(dataPath + "/ProfilePic_01.png"));
            // The failing name is not recorded in profilePicName. A later login therefore still
            // sees a different name and tries the download again.
            Assert.NotEqual("fotos/ana.png", PlayerPrefs.GetString("profilePicName"));
        }

        [Fact]
        public void TheBuyBarOpensTheShopAndKeepsTheCountdownAcrossScenes()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop");
            Assert.True(Active("PurchaseCoinsMenu"));
            Do("call BuyBar BuyBarController.CloseShopHeader");
            Assert.False(Active("PurchaseCoinsMenu"));

            // Reloading the Menu directly, with one frame to draw, checks that the buy bar's
            // countdown survives a scene load.
            SceneManager.LoadScene("Menu");
            PlayerLoop.RunFrame();
            // The pattern only accepts a time from 03:00:00 to 04:59:59 in HH:MM:SS form.
            Assert.Matches("^0[34]:[0-5][0-9]:[0-5][0-9]$", Text("BuyBar/TimeForCredits"));
        }

        [Fact]
        public void TheMenuRefreshesTheUserEveryMinute()
        {
            LogIn("ana", "ana123");
            // The server's value changes behind the client's back. Only the periodic refresh can
            // bring it in.
            ServerUser("ana").Credits = 500;

            // 61 seconds is just past one minute, so exactly one refresh is due.
            Do("wait 61");

            // User.userData stores values as strings, so credits come back as "500".
            Assert.Equal("500", User.userData["credits"]);
        }

        [Fact]
        public void LogOutForgetsTheCredentialsAndStillTakesPushesAfterTheNextLogIn()
        {
            LogIn("ana", "ana123");
            // A push handled before logout. The point is that handling still works after the next
            // login.
            Do("push Hola | Nuevo desafio | tipo=desafio");
            var output = Do("call Canvas InterfaceActions.DoLogOut");

            Assert.Contains("scene Menu -> LogIn", output);
            Assert.Equal("", PlayerPrefs.GetString("user"));

            TypeLogIn("ana", "ana123");
            Assert.Equal("Menu", Scene);
            // Notify adds server-side notifications for the user, with the given keys.
            server.State.Notify(ServerUser("ana"), "notifications.fuisteDesafiado", "notifications.desafios");
            Do("push Desafio | beto te ha desafiado | tipo=desafio");
            // The counter and sign must reflect the push received after the re-login, so the push
            // handler still works after logout.
            Assert.Equal("4", Text("NotificationCounter/Text"));
            Assert.Equal("beto te ha desafiado", Text("NotificationSign/Text"));
        }

        [Fact]
        public void ALogOutInTheFrameOfTheAlbumCheckEndsInLogInAndAnotherUserCanLogIn()
        {
            // CheckForAlbum's request goes out in the log out's own frame, with the key it still holds.
            session.Boot();
            // The wait is tuned so that logout happens in the same frame as the album check's
            // request.
            var output = Do("set InputUser ana", "set InputPass ana123", "call Managger Loader.SaveUser", "call Managger Loader.GoToLoader",
                "wait 4.92", "call Canvas InterfaceActions.DoLogOut");

            Assert.Contains("scene Menu -> LogIn", output);
            Assert.Equal("LogIn", Scene);
            // The late reply must not raise an error message in the LogIn scene.
            Assert.False(Active("ErrorMsj(Clone)"));

            TypeLogIn("beto", "beto123");
            Assert.Equal("Menu", Scene);
            // The next user gets their own data, one pack, not the previous user's three.
            Assert.Equal("1", Text("BuyBar/Packs"));
        }

        [Fact]
        public void ForgotPasswordAsksTheServerToMailTheUser()
        {
            session.Boot();
            Do("set InputEmailForgot ana@example.com", "call Managger InterfaceActions.DoForgotPassword");

            // The server records the address it was asked to mail.
            Assert.Contains("ana@example.com", server.State.MailsSent);
        }

        [Fact]
        public void AnUnauthorizedReplyLogsInAgain()
        {
            LogIn("ana", "ana123");
            var old = Request.apiKey;
            // Clearing the key on the server makes the next minute's refresh come back
            // unauthorized.
            ServerUser("ana").ApiKey = null;

            Do("wait 61");

            Assert.Equal("Menu", Scene);
            Assert.NotNull(ServerUser("ana").ApiKey);
            // The client logged in again by itself and now holds the new key the server issued.
            Assert.NotEqual(old, Request.apiKey);
            Assert.Equal(ServerUser("ana").ApiKey, Request.apiKey);
        }

        [Fact]
        public void WithoutNetworkARequestShowsTheConnectionMessage()
        {
            LogIn("ana", "ana123");
            try
            {
                // "network off" leaves Application.internetReachability changed. The finally
                // restores it even when the assertion fails, so later tests start online.
                Do("network off", "wait 61");
                Assert.Equal("Por favor, verifica tu conexión a internet y vuelve a intentarlo.", Text("ErrorMsj(Clone)/Message"));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
    }
}
