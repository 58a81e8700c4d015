// Skeletons of the registration in the LogIn scene (job 5): the user name, the first pack with the
// sticker to paste, the extra data (e-mail, password, country) and the premium choice, and the
// prefab the premium choice hands on.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The registration panel, opened from the login form ("create a new account"); its
        /// pages follow one another through their buttons' OnClick in the scene.</summary>
        static void Registration(SkeletonBuilder b, GameObject canvas, GameObject form, InterfaceActions actions, LogInMng logInMng)
        {
            var panel = b.Hidden(b.Child(canvas, "Registro"));
            PageButton(b, form, "CrearCuenta", form, panel);

            logInMng.userName = b.Child(panel, "UserName");
            SkeletonBuilder.Wire(actions, "usernameReg", b.Child(logInMng.userName, "InputUserReg", typeof(InputField)).GetComponent<InputField>());
            logInMng.error = b.Hidden(b.Child(logInMng.userName, "UserNameError"));

            // Accepted: the gift of the first pack, opened on its page; the page's UserDataUIFill
            // loads the stickers' images. This page and the next wake after the user has been read
            // (InterfaceActions.DoCurrent): UserDataUIFill and AddCountryOptions read User.data.
            logInMng.coins = b.Hidden(b.Child(panel, "Coins"));
            var paquete = b.Hidden(b.Child(panel, "Paquete", typeof(UserDataUIFill)));
            PageButton(b, logInMng.coins, "AbrirPaquete", logInMng.coins, paquete);
            // The new user's first step marks the session's user as new (Menu's CashAnimation reads it).
            var isNew = logInMng.managger.GetComponent<IsNewUser>();
            logInMng.coins.transform.Find("AbrirPaquete").GetComponent<Button>().onClick.AddListener(() => isNew.SetNew(true));
            logInMng.UIdata = paquete.GetComponent<UserDataUIFill>();
            logInMng.cardsOpenPack = Cards(b, Folded(b, paquete, "PrimerPaquete"), 5);
            logInMng.pegarPrimerFiguPanel = Folded(b, paquete, "PegarPrimerFigu");
            logInMng.cardsToPaste = Cards(b, logInMng.pegarPrimerFiguPanel, 1);

            // The extra data: e-mail (checked on the server), password and country, sent together.
            var datos = b.Hidden(b.Child(panel, "DatosExtra", typeof(CheckIfMailIsEqual)));
            PageButton(b, paquete, "Continuar", paquete, datos);
            logInMng.activacionMail = b.Child(datos, "Mail");
            actions.emailEdit = b.Child(logInMng.activacionMail, "InputEmailReg", typeof(InputField)).GetComponent<InputField>();
            Label(b, b.Child(logInMng.activacionMail, "MailError"), "Text");
            var mail = datos.GetComponent<CheckIfMailIsEqual>();
            mail.nextBtn = b.Hidden(b.Child(logInMng.activacionMail, "MailNext", typeof(Button)));
            logInMng.contra = b.Child(datos, "Contra");
            actions.passwordEdit = b.Child(logInMng.contra, "InputPassReg", typeof(InputField)).GetComponent<InputField>();
            var pais = b.Child(b.Child(datos, "Pais"), "DropPais", typeof(Dropdown), typeof(AddCountryOptions)).GetComponent<Dropdown>();
            pais.captionText = Label(b, pais.gameObject, "Label");

            logInMng.cuentaPremium = b.Hidden(b.Child(panel, "CuentaPremium"));
            logInMng.prefabPremium = Resources.Load<GameObject>("PremiumMng");
        }

        /// <summary>A panel that waits folded (scale zero, its Animator off) until the code opens it.</summary>
        static GameObject Folded(SkeletonBuilder b, GameObject parent, string name)
        {
            var go = b.Child(parent, name, typeof(Animator));
            go.GetComponent<RectTransform>().localScale = Vector3.zero;
            go.GetComponent<Animator>().enabled = false;
            return go;
        }

        /// <summary>Sticker cards: a frame (RawImage) holding the sticker's image and its number.</summary>
        static RawImage[] Cards(SkeletonBuilder b, GameObject parent, int n)
        {
            var cards = new RawImage[n];
            for (int i = 0; i < n; i++)
            {
                var frame = b.Child(parent, "Card" + (i + 1), typeof(RawImage));
                cards[i] = b.Child(frame, "Image", typeof(RawImage)).GetComponent<RawImage>();
                Label(b, frame, "Number");
            }
            return cards;
        }

        /// <summary>A button whose OnClick (set in the scene) leaves one page for the next.</summary>
        static void PageButton(SkeletonBuilder b, GameObject parent, string name, GameObject from, GameObject to)
        {
            b.Child(parent, name, typeof(Button)).GetComponent<Button>().onClick.AddListener(() =>
            {
                from.SetActive(false);
                to.SetActive(true);
            });
        }

        // -------- prefabs

        /// <summary>The premium choice's object (LogInMng.prefabPremium), which goes on to Menu.</summary>
        static void PremiumMngPrefab(SkeletonBuilder b)
        {
            b.Prefab("PremiumMng", typeof(PremiumMngForRegister));
        }
    }
}
