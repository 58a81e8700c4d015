/*
 * Drives registration through the shared PlayerTest harness: each test boots into the LogIn scene,
 * runs scripted Do steps that type into inputs, click buttons and call component methods by object
 * name, and then checks the scene, the on-screen texts and the fake server's stored user. Register
 * and ToDatosExtra build on each other, so later tests start at the mail and password step without
 * repeating the earlier ones. The teardown also removes the PremiumMngForRegister objects that
 * would otherwise outlive a test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Job 5: registration in the LogIn scene, the first pack and the premium choice.
    public class RegistrationTests : PlayerTest, IDisposable
    {
        /// <summary>The premium choice's object is kept for the life of the app; the test's app ends
        /// with the test.</summary>
        void IDisposable.Dispose()
        {
            // The loop handles any count, including none, so teardown works whether or not a test
            // reached the premium choice.
            foreach (var premium in UnityEngine.Object.FindObjectsOfType<PremiumMngForRegister>())
                UnityEngine.Object.Destroy(premium.gameObject);
            // Object.Destroy only takes effect at the end of a frame, so this frame has to run
            // before the base teardown, or the object could still be found by the next test.
            PlayerLoop.RunFrame();
            // xUnit disposes the test class through IDisposable, so this explicit implementation
            // is the one that runs. It finishes by calling the inherited Dispose.
            Dispose();
        }

        /// <summary>Opens the registration from the login form and sends the name.</summary>
        void Register(string name)
        {
            // With no saved credentials, Boot stops at the login form, which is where the
            // CrearCuenta button lives.
            session.Boot();
            // The steps run in order: open the registration form, type the name, store it with
            // SaveUserReg, then send it with DoRegister.
            Do("click CrearCuenta", "set InputUserReg " + name, "call Managger Loader.SaveUserReg InputUserReg",
                "call Managger InterfaceActions.DoRegister");
        }

        /// <summary>Registers "nuevo" and goes past the first pack to the extra data.</summary>
        void ToDatosExtra()
        {
            Register("nuevo");
            // DoCurrent, opening the first pack and Continuar bring the flow to the DatosExtra
            // form, where the country dropdown and the mail and password inputs are.
            Do("call Managger InterfaceActions.DoCurrent", "click AbrirPaquete", "click Continuar");
        }

        [Fact]
        public void ANewUserRegistersPastesTheFirstStickerAndLogsInToThePremiumShop()
        {
            Register("nuevo");
            // After the click, the four LogInMng calls open the first pack, fill its cards,
            // prepare the sticker to paste, and paste it.
            Do("call Managger InterfaceActions.DoCurrent", "click AbrirPaquete",
                "call LogInMng LogInMng.AbrirPrimerPaquete", "call LogInMng LogInMng.SetFiguritasParaAbrirPaquete",
                "call LogInMng LogInMng.SetFiguritasParaPegar", "call LogInMng LogInMng.PasteFirstSticker");

            // Range(1, 5) yields 1 to 5, so this reads Card1 to Card5 in order and expects the
            // pack's printed numbers in that exact order.
            Assert.Equal(new[] { "#4", "#1", "#7", "#13", "#19" },
                Enumerable.Range(1, 5).Select(i => Text("PrimerPaquete/Card" + i + "/Number")));
            // The sticker offered for pasting is the first card of the pack.
            Assert.Equal("#4", Text("PegarPrimerFigu/Card1/Number"));
            // The server is checked by its own sticker id, 84, not by the printed number.
            Assert.True(server.State.Pasted(ServerUser("nuevo"), 84));

            Do("click Continuar");
            var countries = GameObject.Find("DropPais").GetComponent<Dropdown>().options.Select(o => o.text);
            // The options come in the server's order, with the placeholder "Elige aqui" last.
            Assert.Equal(new[] { "Argentina", "Brasil", "Elige aqui" }, countries);

            // "set DropPais 1" picks the second option, Brasil. Later the server stores Pais as
            // "5", so SetCountry2 sends something other than the option index.
            Do("set InputEmailReg nuevo@example.com", "call DatosExtra CheckIfMailIsEqual.FistEmail InputEmailReg",
                "call DatosExtra CheckIfMailIsEqual.CheckIfMailIsValid InputEmailReg",
                "set InputPassReg nuevo123", "call Managger Loader.SavePassReg InputPassReg",
                "set DropPais 1", "call Managger InterfaceActions.SetCountry2 DropPais", "call Managger InterfaceActions.EditMinimum",
                "call LogInMng LogInMng.OmitirField", "call LogInMng LogInMng.DoPremiumMng false",
                "call Managger Loader.GoToLoader", "wait 5");

            var user = ServerUser("nuevo");
            Assert.Equal(new[] { "nuevo@example.com", "nuevo123", "5" }, new[] { user.Email, user.Password, user.Pais });
            Assert.Equal("Menu", Scene);
            Assert.Equal("nuevo", PlayerPrefs.GetString("user"));
            // A freshly registered user starts with 50 credits in the buy bar.
            Assert.Equal("50", Text("BuyBar/Credits"));
            // DoPremiumMng false leads to the subscription purchase menu. The last test shows that
            // true leads to the validation form instead.
            Assert.True(Active("PurchaseSuscriptionMenu"));
            // The credits tutorial shows a new user the coins.
            Do("call Canvas InterfaceActions.TutorialCall CanvasMainCreditos", "call CanvasMainCreditos(Clone) TutorialInterfaceController.CashAnimation");
            // The "(Clone)" suffix is Unity's name for an object instantiated from a prefab. The
            // tutorial must have created one.
            Assert.True(Active("CanvasMainCreditosCash(Clone)"));
        }

        [Fact]
        public void ANameAndAPasswordWithAnEnyeAreSavedAsTypedAndLogIn()
        {
            Register("peña");
            // No country is chosen here, so EditMinimum has to succeed with only the password
            // stored.
            Do("call Managger InterfaceActions.DoCurrent", "click AbrirPaquete", "click Continuar",
                "set InputPassReg piñata", "call Managger Loader.SavePassReg InputPassReg", "call Managger InterfaceActions.EditMinimum",
                "call LogInMng LogInMng.OmitirField", "call LogInMng LogInMng.DoPremiumMng false", "call Managger Loader.GoToLoader", "wait 5");

            // The password comes back from the server with its ñ exactly as typed. Any change to
            // non-ASCII text on the way would fail this.
            Assert.Equal("piñata", ServerUser("peña").Password);
            Assert.Equal("Menu", Scene);
        }

        [Fact]
        public void ATakenNameShowsTheErrorAndAFreeOneIsAccepted()
        {
            Register("ana");
            // The name "ana" already exists on the server, so the error shows and the Coins step
            // is not reached.
            Assert.True(Active("UserNameError"));
            Assert.False(Active("Coins"));

            // Only DoRegister is called again after the new name is typed.
            Do("set InputUserReg nueva", "call Managger InterfaceActions.DoRegister");
            Assert.True(Active("Coins"));
            Assert.False(Active("UserName"));
            // A successful registration leaves the new user's server key in Request.apiKey, which
            // later requests use.
            Assert.Equal(ServerUser("nueva").ApiKey, Request.apiKey);
        }

        /// <summary>
        /// Each row gives the mail, whether MailNext should be active, the form's own error text,
        /// and the server's error. A null server error means no ErrorMsjMail object exists. A
        /// malformed address fails both checks, and a taken one passes the local check but is
        /// refused by the server.
        /// </summary>
        [Theory]
        [InlineData("nuevo@example.com", true, "", null)]
        [InlineData("nuevo@example.org", true, "", null)]
        [InlineData("nuevo@mail", false, "El mail no es valido", "formato de mail inválido")]
        [InlineData("ana@example.com", false, "", "el mail ya se encuentra en uso")]
        public void TheMailStepLetsOnlyAFreeAddressGoOn(string mail, bool next, string localError, string serverError)
        {
            ToDatosExtra();
            // Order matters: FistEmail records the address, CheckIfMailIsCorrect runs the local
            // format check into MailError, and CheckIfMailIsValid asks the server.
            Do("set InputEmailReg " + mail, "call DatosExtra CheckIfMailIsEqual.FistEmail InputEmailReg",
                "call DatosExtra CheckIfMailIsEqual.CheckIfMailIsCorrect MailError",
                "call DatosExtra CheckIfMailIsEqual.CheckIfMailIsValid InputEmailReg");

            Assert.Equal(next, Active("MailNext"));
            Assert.Equal(localError, Text("MailError/Text"));
            Assert.Equal(serverError, Text("DatosExtra/ErrorMsjMail(Clone)/Message"));
        }

        [Fact]
        public void DataTheServerRefusesShowsTheMessageAndSavesNothing()
        {
            ToDatosExtra();
            Do("set InputEmailReg ana@example.com", "set InputPassReg nuevo123", "call Managger InterfaceActions.EditMinimum");

            Assert.Equal("Los datos son erroneos, intentalo de nuevo", Text("ErrorMsj(Clone)/Message"));
            // The new user still has no password on the server, so nothing from the refused
            // request was stored.
            Assert.Null(ServerUser("nuevo").Password);
        }

        [Fact]
        public void ChoosingPremiumOpensTheSubscriptionCheckInMenu()
        {
            session.Boot();
            // The premium choice is made before an existing user logs in through the normal form.
            // The wait is longer than after registration.
            Do("call LogInMng LogInMng.DoPremiumMng true", "set InputUser ana", "set InputPass ana123",
                "call Managger Loader.SaveUser", "call Managger Loader.GoToLoader", "wait 7");

            Assert.Equal("Menu", Scene);
            Assert.True(Active("SuscriptionValidationForm"));
            Assert.False(Active("PurchaseSuscriptionMenu"));
        }
    }
}
