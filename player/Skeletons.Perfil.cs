// Skeletons of the profile: the Perfil scene (the user's data, premium and subscription, ranking,
// the edit wizard, the camera and the enlarged photo) and its tutorial prefabs (jobs 6-8).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The keys of User.userData that the profile shows, each in a Text of that name.</summary>
        static readonly string[] profileLabels = { "username", "firstName", "lastName", "email", "areaCode", "phone", "desafiosGanados", "intercambiosHechos" };

        /// <summary>The wizard's pages, by the names EditAnim matches; the first one only opens it.</summary>
        static readonly string[] editPages = { "Inicio", "Nombre", "Apeliido", "Email", "Sexo", "Nacimiento", "Pais", "Movil", "Area", "Numero", "Disney" };

        /// <summary>
        /// Builds the Perfil scene in order: the canvas and buy bar, then the profile texts, the
        /// ranking rows, the enlarged photo, the edit wizard and the camera panel. The canvas must
        /// exist first, because every later step hangs its objects under it or reads
        /// InterfaceActions and UserDataUIFill from it.
        /// </summary>
        static void Perfil(SkeletonBuilder b)
        {
            // InterfaceActions and UserDataUIFill sit on the canvas object itself, so the
            // GetComponent calls on canvas below find them.
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions), typeof(UserDataUIFill));
            var actions = canvas.GetComponent<InterfaceActions>();
            BuyBar(b, canvas);

            var fill = canvas.GetComponent<UserDataUIFill>();
            fill.isPerfil = true;
            // This copies the reference actions.popUp holds at this moment, so both components
            // point at the same popup object.
            fill.popUp = actions.popUp;
            var profile = b.Child(canvas, "Profile");
            fill.labelsUser = new List<Text>();
            // Texts are added in profileLabels order, so labelsUser[i] belongs to
            // profileLabels[i]; for example, labelsUser[3] is the "email" Text, and reordering the
            // array changes which index holds which field.
            foreach (var key in profileLabels) fill.labelsUser.Add(Label(b, profile, key));
            fill.userRank = Label(b, profile, "UserRank");
            // profilePick is a GameObject with only an Image at this point; the photo panel reads
            // its Image, and the button is added to it further down.
            fill.profilePick = b.Child(profile, "ProfilePic", typeof(Image));
            fill.onPremium = b.Child(profile, "OnPremium");
            fill.offPremium = b.Child(profile, "OffPremium");
            fill.cancelSubscription = b.Child(profile, "CancelSubscription", typeof(Button));
            // The returned Text is not stored; the Percentage object only needs its
            // ProfilePercentage component and a child named "Text".
            Label(b, b.Child(profile, "Percentage", typeof(ProfilePercentage)), "Text");

            // Four rows of the top users; the last section is the player's own row.
            var ranking = b.Child(canvas, "Ranking");
            fill.RankSecctions = new List<GameObject>();
            for (int i = 1; i <= 5; i++)
            {
                // For i from 1 to 4 the rows are Rank1 to Rank4; at i = 5 the row is named
                // PlayerRank instead.
                var row = b.Child(ranking, i < 5 ? "Rank" + i : "PlayerRank");
                Label(b, row, "name");
                Label(b, row, "pts");
                b.Child(row, "Picture", typeof(Image));
                b.Child(row, "RankPatin", typeof(Image));
                fill.RankSecctions.Add(row);
            }
            // Index 4 is the fifth row added, the PlayerRank row, so changing the loop's count or
            // order changes which row this picks.
            fill.playerSection = fill.RankSecctions[4];

            // The enlarged photo, opened by tapping the picture (the button's OnClick in the scene).
            var blackPanel = b.Hidden(b.Child(canvas, "BlackPanelPhoto"));
            fill.blackPanelprofilePic = b.Child(blackPanel, "Photo", typeof(RawImage), typeof(BlackPanelPhoto));
            // The enlarged photo gets the profile's Image as its source, which is why both objects
            // must exist before this line.
            fill.blackPanelprofilePic.GetComponent<BlackPanelPhoto>().perfilImg = fill.profilePick.GetComponent<Image>();
            // The picture was created without a Button, so one is added here; clicking it
            // activates the hidden black panel.
            ShowsOnClick(fill.profilePick.AddComponent<Button>(), blackPanel);

            // The wizard receives actions so that its input fields can be stored on
            // InterfaceActions.
            EditWizard(b, canvas, actions);

            // The camera: its panel opens from the photo button; the gallery is InterfaceActions.OpenGallery.
            var photoPanel = b.Hidden(b.Child(canvas, "PhotoPanel"));
            var camera = b.Child(photoPanel, "CameraPreview", typeof(Image), typeof(CameraPhoto)).GetComponent<CameraPhoto>();
            camera.rawImageTransform = camera.GetComponent<RectTransform>();
            // The preview object holds its own RectTransform, sized here to 300 by 300 units.
            camera.rawImageTransform.sizeDelta = new Vector2(300, 300);
            ShowsOnClick(b.Child(profile, "PhotoButton", typeof(Button)).GetComponent<Button>(), photoPanel);
        }

        /// <summary>The edit wizard (EditAnim) with its form (UserEditUIFill), whose inputs
        /// InterfaceActions.DoEdit reads; it opens from the edit button.</summary>
        static void EditWizard(SkeletonBuilder b, GameObject canvas, InterfaceActions actions)
        {
            // EditAnim and UserEditUIFill share the hidden panel, so the GetComponent calls on
            // panel below find both of them.
            var panel = b.Hidden(b.Child(canvas, "EditPanel", typeof(EditAnim), typeof(UserEditUIFill)));
            ShowsOnClick(b.Child(canvas, "EditButton", typeof(Button)).GetComponent<Button>(), panel);
            var wizard = panel.GetComponent<EditAnim>();
            wizard.StepList = new List<GameObject>();
            var pages = new Dictionary<string, GameObject>();
            // Pages are created in editPages order, so StepList[0] is "Inicio". The dictionary
            // keys them by the same names, and the lookups below must spell those names exactly as
            // the array does.
            foreach (var name in editPages)
            {
                pages[name] = b.Child(panel, name);
                wizard.StepList.Add(pages[name]);
            }
            wizard.percentajeTxt = Label(b, panel, "Percentaje");

            actions.nameEdit = b.Child(pages["Nombre"], "InputNombre", typeof(InputField)).GetComponent<InputField>();
            actions.lastnameEdit = b.Child(pages["Apeliido"], "InputApellido", typeof(InputField)).GetComponent<InputField>();
            actions.emailEdit = b.Child(pages["Email"], "InputEmail", typeof(InputField)).GetComponent<InputField>();
            // The toggles are not stored on actions; only the form receives them, further down.
            var male = b.Child(pages["Sexo"], "Male", typeof(Toggle)).GetComponent<Toggle>();
            var female = b.Child(pages["Sexo"], "Female", typeof(Toggle)).GetComponent<Toggle>();
            actions.birthDate_D_Edit = Label(b, pages["Nacimiento"], "Day");
            actions.birthDate_M_Edit = Label(b, pages["Nacimiento"], "Month");
            actions.birthDate_Y_Edit = Label(b, pages["Nacimiento"], "Year");
            var pais = b.Child(pages["Pais"], "DropdownPais", typeof(Dropdown), typeof(AddCountryOptions)).GetComponent<Dropdown>();
            // The caption is pointed at the child Label, so the chosen country shows on the closed
            // dropdown.
            pais.captionText = Label(b, pais.gameObject, "Label");
            // Like the toggles, this dropdown reaches only the form, as its carrierField.
            var movil = b.Child(pages["Movil"], "DropdownMovil", typeof(Dropdown)).GetComponent<Dropdown>();
            movil.captionText = Label(b, movil.gameObject, "Label");
            actions.areaEdit = b.Child(pages["Area"], "InputArea", typeof(InputField)).GetComponent<InputField>();
            actions.phoneEdit = b.Child(pages["Numero"], "InputNumero", typeof(InputField)).GetComponent<InputField>();

            var form = panel.GetComponent<UserEditUIFill>();
            // The form's fields are named as strings, so renaming a field of UserEditUIFill means
            // changing the matching string here. The form gets the same inputs stored on actions,
            // so both read the same objects.
            SkeletonBuilder.Wire(form, "actions", actions);
            SkeletonBuilder.Wire(form, "nameField", actions.nameEdit);
            SkeletonBuilder.Wire(form, "lastNameField", actions.lastnameEdit);
            SkeletonBuilder.Wire(form, "emailField", actions.emailEdit);
            SkeletonBuilder.Wire(form, "maleToggle", male);
            SkeletonBuilder.Wire(form, "femaleToggle", female);
            SkeletonBuilder.Wire(form, "dayField", actions.birthDate_D_Edit);
            SkeletonBuilder.Wire(form, "monthField", actions.birthDate_M_Edit);
            SkeletonBuilder.Wire(form, "yearField", actions.birthDate_Y_Edit);
            SkeletonBuilder.Wire(form, "carrierField", movil);
            SkeletonBuilder.Wire(form, "areaField", actions.areaEdit);
            SkeletonBuilder.Wire(form, "numberField", actions.phoneEdit);
        }

        /// <summary>A button whose OnClick (set in the scene) shows a hidden panel.</summary>
        static void ShowsOnClick(Button button, GameObject panel)
        {
            // The listener only activates the panel and never hides it again; the lambda captures
            // the panel, so each button opens the object it was given.
            button.onClick.AddListener(() => panel.SetActive(true));
        }
    }
}
