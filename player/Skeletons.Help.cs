// Skeletons of tutorials, help, language, back key and the scene helpers (jobs 34-38).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The help sections of the Ayuda scene, each a button named as HelpButton's section.</summary>
        static readonly string[] helpSections = { "Paquetes", "Album", "Intercambios", "Desafios", "Trivia" };

        /// <summary>The Menu's help buttons, its language assets, the home grid and its background.</summary>
        static void MenuHelp(SkeletonBuilder b, GameObject canvas)
        {
            HelpButtonFor(b, canvas, "Paquetes");
            // A button that got LoadToHelp twice: the first copy goes and the button loads Ayuda.
            b.Child(canvas, "AyudaButton", typeof(Image), typeof(Button), typeof(LoadToHelp), typeof(LoadToHelp));

            LanguageAssets(b, canvas, "Menu");
            b.Child(canvas, "AndroidBars", typeof(AndroidBars));

            // The home grid (three rows of four buttons, listed by columns) that verticalSnap2 eases
            // to the nearest button, with the parallax background following it.
            var home = b.Child(canvas, "Home", typeof(ScrollRect), typeof(verticalSnap2));
            var snap = home.GetComponent<verticalSnap2>();
            snap.center = b.Child(home, "Centro").transform as RectTransform;
            snap.panel = b.Child(home, "Botones").transform as RectTransform;
            snap.force = 10f;
            snap.bttnsV2 = Grid(b, snap.panel.gameObject, "Boton", snap.MatrixRows, snap.MatrixColumns, new Vector2(400, 500));
            home.GetComponent<ScrollRect>().content = snap.panel;
            home.GetComponent<ScrollRect>().viewport = snap.center;

            var parallax = b.Child(canvas, "Fondo", typeof(ParallaxBackgroundBehaviour)).GetComponent<ParallaxBackgroundBehaviour>();
            parallax.moverect = snap.panel;
            parallax.factor = 4f;
            parallax.MaxRows = 3;
            parallax.MaxColumns = 3;
            parallax.screenfactor = Vector2.one;
            parallax.BackgroundV2 = Grid(b, parallax.gameObject, "Tile", 3, 3, Vector2.zero);
            var offset = b.Child(canvas, "FondoEstrellas", typeof(MeshRenderer), typeof(BackgroundOffset)).GetComponent<BackgroundOffset>();
            offset.moverect = snap.panel;
            offset.factor = 1000f;
        }

        /// <summary>A scene's help button: it opens Ayuda at its section, through the InterfaceActions
        /// on the scene's Canvas.</summary>
        static HelpButton HelpButtonFor(SkeletonBuilder b, GameObject canvas, string section)
        {
            var help = b.Child(canvas, "HelpButton", typeof(Image), typeof(Button), typeof(HelpButton)).GetComponent<HelpButton>();
            SkeletonBuilder.Wire(help, "section", section);
            SkeletonBuilder.Wire(help, "actions", canvas.GetComponent<InterfaceActions>());
            return help;
        }

        /// <summary>rows x columns children listed by columns, spaced by step.</summary>
        static RectTransform[] Grid(SkeletonBuilder b, GameObject parent, string name, int rows, int columns, Vector2 step)
        {
            var cells = new RectTransform[rows * columns];
            for (int i = 0; i < columns; i++)
                for (int j = 0; j < rows; j++)
                {
                    var cell = (RectTransform)b.Child(parent, name + (j + i * rows + 1)).transform;
                    cell.anchoredPosition = new Vector2(step.x * i, -step.y * j);
                    cells[j + i * rows] = cell;
                }
            return cells;
        }

        /// <summary>A language asset as the scenes hold it: blank, one placeholder text for Spanish
        /// and one for Portuguese.</summary>
        static LanguageText LangText(string name)
        {
            var text = ScriptableObject.CreateInstance<LanguageText>();
            text.name = name;
            text.Set(SystemLanguage.Spanish, "[" + name + "]");
            text.Set(SystemLanguage.Portuguese, "[" + name + " pt]");
            return text;
        }

        /// <summary>A text that LanguageUILabel fills from its language asset.</summary>
        static LanguageUILabel LangLabel(SkeletonBuilder b, GameObject parent, string name, string asset)
        {
            var label = b.Child(parent, name, typeof(Text), typeof(LanguageUILabel)).GetComponent<LanguageUILabel>();
            label.text = LangText(asset);
            return label;
        }

        /// <summary>The scene's LanguageManager with its texts, a title and a logo that follow the language.</summary>
        static void LanguageAssets(SkeletonBuilder b, GameObject canvas, string scene)
        {
            var manager = b.Root("LanguageManager", typeof(LanguageManager)).GetComponent<LanguageManager>();
            var title = LangLabel(b, canvas, "Titulo", scene + "Titulo");
            SkeletonBuilder.Wire(manager, "currentTexts", new System.Collections.Generic.List<LanguageText> { title.text });

            var logo = b.Child(canvas, "Logo", typeof(Image), typeof(LanguageUIImage)).GetComponent<LanguageUIImage>();
            logo.image = ScriptableObject.CreateInstance<LanguageSprite>();
            logo.image.entries = new[]
            {
                new LanguageSprite.LanguageSpriteEntry { language = SystemLanguage.Spanish, sprite = Resources.Load<Sprite>(scene + "Logo") },
                new LanguageSprite.LanguageSpriteEntry { language = SystemLanguage.Portuguese, sprite = Resources.Load<Sprite>(scene + "Logo pt") },
            };
        }

        /// <summary>The touch particle InterfaceActions drops where the screen is touched.</summary>
        static void LunaParticlePrefab(SkeletonBuilder b)
        {
            var particle = b.Prefab("LunaParticle", typeof(RawImage), typeof(MyParticle)).GetComponent<MyParticle>();
            particle.destroyTimer = 1f;
            particle.downOffset = -100f;
            particle.rotationBoost = 1f;
        }

        /// <summary>The achievements screen: nothing in it is found by the code but its tutorial.</summary>
        static void Achievements(SkeletonBuilder b)
        {
            SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions));
        }

        // -------- Ayuda

        /// <summary>The help scene: HelpController opens the section HelpButton stored; each section's
        /// FAQ is a list of questions (A_botones) whose answers open and close.</summary>
        static void Ayuda(SkeletonBuilder b)
        {
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(CanvasScaler), typeof(InterfaceActions));
            var actions = canvas.GetComponent<InterfaceActions>();
            b.Root("HelpController", typeof(HelpController));
            LanguageAssets(b, canvas, "Ayuda");

            // The sections carousel: its buttons' names are translated by LanguageCheck.
            var carousel = b.Child(canvas, "Secciones", typeof(ScrollSnap)).GetComponent<ScrollSnap>();
            carousel.center = b.Child(carousel.gameObject, "Centro").transform as RectTransform;
            carousel.panel = b.Child(carousel.gameObject, "Panel").transform as RectTransform;
            carousel.force = 10f;
            var names = new System.Collections.Generic.List<LanguageText>();
            foreach (var s in helpSections) names.Add(LangText("Seccion" + s));
            var panels = new GameObject[helpSections.Length];
            carousel.bttns = new RectTransform[helpSections.Length];
            for (int i = 0; i < helpSections.Length; i++)
            {
                var button = b.Child(carousel.panel.gameObject, helpSections[i], typeof(Image), typeof(Button), typeof(LanguageCheck));
                carousel.bttns[i] = (RectTransform)button.transform;
                carousel.bttns[i].anchoredPosition = new Vector2(300 * i, 0);
                var label = b.Child(button, "Text", typeof(Text), typeof(LanguageUILabel));
                label.GetComponent<Text>().text = "[Seccion" + helpSections[i] + "]";
                label.GetComponent<LanguageUILabel>().textArray = names;
                panels[i] = b.Hidden(Faq(b, canvas, "Preguntas" + helpSections[i], 3));
            }
            // As the scene wires each section's button: it shows that section's questions alone.
            for (int i = 0; i < helpSections.Length; i++)
            {
                var shown = panels[i];
                carousel.bttns[i].GetComponent<Button>().onClick.AddListener(() =>
                {
                    foreach (var p in panels) p.SetActive(p == shown);
                });
            }
            b.Child(canvas, "Volver", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => actions.DoLoadScene("Menu"));
        }

        /// <summary>A FAQ list: questions and their answers alternate in A_botones.Buttons; tapping a
        /// question opens or closes its answer.</summary>
        static GameObject Faq(SkeletonBuilder b, GameObject canvas, string name, int questions)
        {
            var go = b.Child(canvas, name, typeof(ScrollRect), typeof(A_botones));
            var faq = go.GetComponent<A_botones>();
            faq.Content = b.Child(go, "Content");
            ((RectTransform)faq.Content.transform).sizeDelta = new Vector2(600, 360);
            go.GetComponent<ScrollRect>().content = (RectTransform)faq.Content.transform;
            faq.Buttons = new GameObject[questions * 2];
            for (int q = 0; q < questions; q++)
            {
                var question = b.Child(faq.Content, "Pregunta" + (q + 1), typeof(Image), typeof(Button));
                ((RectTransform)question.transform).sizeDelta = new Vector2(600, 100);
                ((RectTransform)question.transform).anchoredPosition = new Vector2(0, -50);
                LangLabel(b, question, "Text", name + "Pregunta" + (q + 1));
                int index = q * 2;
                question.GetComponent<Button>().onClick.AddListener(() => faq.OnOffText(index));
                var answer = LangLabel(b, faq.Content, "Respuesta" + (q + 1), name + "Respuesta" + (q + 1)).gameObject;
                ((RectTransform)answer.transform).sizeDelta = new Vector2(600, 200);
                ((RectTransform)answer.transform).anchoredPosition = new Vector2(0, -170);
                faq.Buttons[index] = question;
                faq.Buttons[index + 1] = answer;
            }
            return go;
        }
    }
}
