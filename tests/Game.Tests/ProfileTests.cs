/*
 * Tests the profile scene: the user data, ranking and picture it shows, premium status and
 * cancelling a subscription, the step-by-step edit wizard, the email rules and errors, and new
 * pictures taken from the camera or the gallery. OpenProfile logs in and loads Perfil through
 * Canvas's InterfaceActions, and ProfilePicture reads the texture behind the ProfilePic image.
 * Tests change the server's user before opening the profile so the client loads those values.
 * After an edit they check both the rendered texts and the server state. Edits go through
 * InterfaceActions.DoEdit, and its failures show in an ErrorMsj popup clone.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 6-8: the profile's view and subscription, the edit wizard, the photo.
    public class ProfileTests : PlayerTest
    {
        /// <summary>
        /// Every test here starts this way: a log-in through the form, then the Perfil scene.
        /// </summary>
        void OpenProfile(string user, string pass)
        {
            LogIn(user, pass);
            Do("call Canvas InterfaceActions.DoLoadScene Perfil");
        }

        static Texture ProfilePicture
        {
            // GameObject.Find returns null when ProfilePic is not active, so this throws if the
            // scene has not shown the picture.
            get { return GameObject.Find("ProfilePic").GetComponent<Image>().sprite.texture; }
        }

        [Fact]
        public void TheProfileShowsTheUserTheRankingAndThePicture()
        {
            OpenProfile("ana", "ana123");

            Assert.Equal("Perfil", Scene);
            Assert.Equal("Ana", Text("Profile/firstName"));
            Assert.Equal("ana@example.com", Text("Profile/email"));
            Assert.Equal("bronce", Text("Profile/UserRank"));
            Assert.Equal("100%", Text("Profile/Percentage/Text"));
            Assert.Equal("carla", Text("Ranking/Rank1/name"));
            Assert.Equal("160", Text("Ranking/Rank1/pts"));
            Assert.True(Active("OffPremium"));
            Assert.False(Active("CancelSubscription"));
            // ana's seeded picture is 8 pixels wide, which sets it apart from the 480-wide camera
            // photo in a later test.
            Assert.Equal(8, ProfilePicture.width);

            // The next user's ranking replaces the rows: three users, no fourth row.
            LogInAgainAs("beto", "beto123");
            Do("call Canvas InterfaceActions.DoLoadScene Perfil");
            // An empty string means the fourth row's Text still exists but was cleared; Text
            // returns null only when no such Text is found.
            Assert.Equal("", Text("Ranking/Rank4/name"));
        }

        [Fact]
        public void AUserWithNoPictureSeesTheDefaultAvatar()
        {
            // With no image on the server, the client falls back to its built-in avatar texture.
            ServerUser("beto").Image = null;
            OpenProfile("beto", "beto123");

            Assert.Equal("avatar_usuario_m", ProfilePicture.name);
        }

        [Fact]
        public void PremiumMarkedByTheBuyBarShowsInTheProfile()
        {
            LogIn("ana", "ana123");
            // Premium set on the client through the buy bar alone is still shown once the profile
            // loads.
            Do("call BuyBar BuyBarController.UpdatePremium true", "call Canvas InterfaceActions.DoLoadScene Perfil");

            Assert.True(Active("OnPremium"));
            Assert.False(Active("OffPremium"));
        }

        [Theory]
        [InlineData("tcb")]
        [InlineData("mpago")]
        public void AnActiveSubscriptionIsCancelledFromTheProfile(string payment)
        {
            var ana = ServerUser("ana");
            // Seeds an active subscription for each payment kind, so the cancel path is tried with
            // both.
            ana.Premium = ana.AlreadySubscribed = true;
            ana.SubscriptionStatus = "active";
            ana.SubscriptionPayment = payment;
            ana.SubscriptionSince = "2026-01-01";
            OpenProfile("ana", "ana123");
            Assert.True(Active("OnPremium"));

            // The popup's main button confirms the cancel, after which the server marks the
            // subscription cancelled.
            Do("call Canvas UserDataUIFill.CancelSubscription", "click PopUp/MainButton");

            Assert.Equal("cancelled", ana.SubscriptionStatus);
            Assert.Equal("Desuscripcion exitosa, seguirá siendo premium hasta que venza el paquete adquirido", Text("PopUp/Message/Text"));
            Assert.False(Active("CancelSubscription"));
            // The client's cached user data holds strings, so the flag reads "false" after the
            // cancel.
            Assert.Equal("false", User.userData["alreadySubscribed"]);
        }

        [Fact]
        public void AnEditThroughTheWizardIsSavedAndShownAfterReload()
        {
            OpenProfile("ana", "ana123");
            // Each NextStep moves to the next page: first name, last name, email, gender, birth
            // date, country, carrier, area code and number. Each "answer" gives the reply that the
            // picker called right after it takes.
            Do("click EditButton", "call EditPanel EditAnim.NextStep",
                "set InputNombre Anita", "call EditPanel EditAnim.NextStep",
                "set InputApellido Perez", "call EditPanel EditAnim.NextStep",
                "call EditPanel EditAnim.CheckIfMailIsValid InputEmail",
                "call Canvas InterfaceActions.SetGender true", "call EditPanel EditAnim.NextStep",
                "answer 6", "call Canvas InterfaceActions.OpenDayPicker",
                "answer 1", "call Canvas InterfaceActions.OpenMonthPicker",
                "answer 26", "call Canvas InterfaceActions.OpenYearPicker", "call EditPanel EditAnim.NextStep",
                "set DropdownPais 1", "call Canvas InterfaceActions.SetCountry2 DropdownPais", "call EditPanel EditAnim.NextStep",
                "call Canvas InterfaceActions.SetMovileByCountry DropdownMovil", "set DropdownMovil 2");
            // Brasil's carriers, picked by the country's id.
            Assert.Equal("Oi", Text("DropdownMovil/Label"));
            // The carrier, area code and number complete the wizard, so the percentage reaches
            // 100.
            Do("call Canvas InterfaceActions.SetCarrier DropdownMovil", "call EditPanel EditAnim.NextStep",
                "set InputArea 21", "call EditPanel EditAnim.NextStep",
                "set InputNumero 99887766", "call EditPanel EditAnim.NextStep");
            Assert.Equal("100%", Text("EditPanel/Percentaje"));

            Do("call Canvas InterfaceActions.DoEdit");

            var ana = ServerUser("ana");
            // Country option 1 is saved as Pais "5", carrier option 2 as "2", and gender true as
            // "M".
            Assert.Equal(new[] { "Anita", "Perez", "M", "5", "2", "21", "99887766" },
                new[] { ana.FirstName, ana.LastName, ana.Gender, ana.Pais, ana.Carrier, ana.AreaCode, ana.Phone });
            // The picker answers are indexes: day 6 is the 7th, month 1 is February and year 26 is
            // 26 years back, giving the 7th of February of Now.Year − 26.
            Assert.Equal(new System.DateTime(System.DateTime.Now.Year - 26, 2, 7), DateTimeUtils.SinceEpoch((int)ana.BirthDate));
            Assert.Equal("Anita", Text("Profile/firstName"));
            Assert.Equal("99887766", Text("Profile/phone"));
            // The client's cached data holds the new country id as well.
            Assert.Equal("5", User.userData["pais"]);
        }

        [Fact]
        public void AccentsAndEnyeInTheNameAreSavedAndShownAsTyped()
        {
            OpenProfile("ana", "ana123");
            // Non-ASCII letters must survive the trip to the server and back into the profile text
            // unchanged.
            Do("click EditButton", "set InputNombre José", "set InputApellido Muñoz", "call Canvas InterfaceActions.DoEdit");

            Assert.Equal("Muñoz", ServerUser("ana").LastName);
            Assert.Equal("José", Text("Profile/firstName"));
        }

        [Fact]
        public void AFirstEmailEarnsItsCreditsAndIsShown()
        {
            ServerUser("beto").Email = null;
            OpenProfile("beto", "beto123");
            Do("click EditButton", "set InputEmail beto@example.org", "call Canvas InterfaceActions.DoEdit");

            Assert.Equal("beto@example.org", Text("Profile/email"));
            // A first email makes the server add credits; 45 is beto's balance after it.
            Assert.Equal(45, ServerUser("beto").Credits);
        }

        [Fact]
        public void SkippingTheEmailSavesAPlaceholderThatIsNotShown()
        {
            ServerUser("beto").Email = null;
            OpenProfile("beto", "beto123");
            Do("click EditButton", "call Canvas InterfaceActions.IgnoreEmail", "call Canvas InterfaceActions.DoEdit");

            // The server stores a placeholder built from the user's id, and the profile hides it,
            // showing an empty email.
            Assert.Equal("notRealEmailForUser2@gmail.com", ServerUser("beto").Email);
            Assert.Equal("", Text("Profile/email"));
        }

        [Fact]
        public void TheWizardOpenedAgainAfterItsLastPageCanGoOn()
        {
            OpenProfile("ana", "ana123");
            Do("click EditButton");
            // Ten steps go past the last page, where the next button is hidden.
            for (int i = 0; i < 10; i++) Do("call EditPanel EditAnim.NextStep");
            Assert.False(Active("siguienteBtn"));

            // The wizard's close button (its OnClick in the scene) hides the panel.
            GameObject.Find("EditPanel").SetActive(false);
            Do("click EditButton");
            // Opening the panel again starts the wizard over, so the next button shows again.
            Assert.True(Active("siguienteBtn"));
        }

        [Fact]
        public void PassingTheCountryUnchosenAddsNothingToThePercentage()
        {
            ServerUser("beto").Pais = null;
            OpenProfile("beto", "beto123");
            Do("click EditButton");
            // Six steps reach the country page with no country chosen.
            for (int i = 0; i < 6; i++) Do("call EditPanel EditAnim.NextStep");
            var percentage = Text("EditPanel/Percentaje");

            Do("call EditPanel EditAnim.NextStep");

            // Moving past that page leaves the percentage as it was.
            Assert.Equal(percentage, Text("EditPanel/Percentaje"));
        }

        [Theory]
        [InlineData("carla@example.com", "La dirección de e-mail ingresada ya ha sido registrada anteriormente por un usuario")]
        [InlineData("ana@", "No se pudo editar la informacion")]
        public void ARefusedEmailShowsTheServersError(string email, string message)
        {
            OpenProfile("ana", "ana123");
            Do("click EditButton", "set InputEmail " + email, "call Canvas InterfaceActions.DoEdit");

            // Both emails leave ana's server email unchanged: the duplicate gets its own message
            // and the malformed one the generic edit error.
            Assert.Equal(message, Text("ErrorMsj(Clone)/Message"));
            Assert.Equal("ana@example.com", ServerUser("ana").Email);
        }

        [Fact]
        public void AnEditTheServerCannotTakeShowsTheError()
        {
            OpenProfile("ana", "ana123");
            Do("click EditButton", "set InputNombre Anita");
            // The server is stopped after the form is filled in, so only the edit request fails.
            server.Stop();
            Do("call Canvas InterfaceActions.DoEdit");

            Assert.Equal("No se pudo editar la informacion", Text("ErrorMsj(Clone)/Message"));
        }

        [Fact]
        public void APhotoFromTheCameraBecomesTheUsersImage()
        {
            OpenProfile("ana", "ana123");
            // The camera is switched and given three seconds before the photo; ChangeProfilePick
            // uploads it, and the click on ProfilePic shows the new picture.
            Do("click PhotoButton", "call CameraPreview CameraPhoto.DOChangeCamera", "wait 3",
                "call CameraPreview CameraPhoto.DoPhoto", "call Canvas InterfaceActions.ChangeProfilePick", "click ProfilePic");

            var ana = ServerUser("ana");
            // The upload stored on the server matches the bytes of ProfilePic_01.png in the data
            // path, and the client caches the same image key as the server.
            Assert.Equal(File.ReadAllBytes(dataPath + "/ProfilePic_01.png"), server.State.Uploads[ana.Image]);
            Assert.Equal(ana.Image, User.userData["image"]);
            // The birth date is still the seeded one, so the photo upload leaves the other profile
            // fields alone.
            Assert.Equal(new System.DateTime(2000, 3, 15), DateTimeUtils.SinceEpoch((int)ana.BirthDate));
            Assert.Equal(480, ProfilePicture.width);
            // The profile picture and the preview's RawImage share one texture object.
            Assert.Same(ProfilePicture, GameObject.Find("Canvas/BlackPanelPhoto/Photo").GetComponent<RawImage>().texture);
        }

        [Fact]
        public void APictureFromTheGalleryBecomesTheUsersImage()
        {
            var picture = Path.Combine(dataPath, "gallery.png");
            // A 2×3 PNG is written to the data path so that its exact bytes can be compared after
            // the upload.
            var bytes = new Texture2D(2, 3).EncodeToPNG();
            File.WriteAllBytes(picture, bytes);
            OpenProfile("ana", "ana123");
            var log = new StringWriter();
            // Debug output goes to this writer, so any thrown exception would show up in the log
            // text.
            Debug.Writer = log;
            // Cancelled first: the picture stays and nothing throws.
            Do("answer cancel", "call Canvas InterfaceActions.OpenGallery");
            Assert.Equal("uploads/users/1.png", ServerUser("ana").Image);
            Assert.DoesNotContain("[Exception]", log.ToString());

            // Picking the file replaces ana's image with exactly these bytes.
            Do("answer " + picture, "call Canvas InterfaceActions.OpenGallery");

            Assert.Equal(bytes, server.State.Uploads[ServerUser("ana").Image]);
        }
    }
}
