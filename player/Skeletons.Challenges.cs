// Skeletons of the challenges (jobs 24-27): the Desafios scene with its list of DesafioCard rows,
// the friends to challenge, the accept panel with the challenger's stickers to pick from, the
// countdown, the questions and the result; and the e-mail error prefab.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        static void Desafios(SkeletonBuilder b)
        {
            // DesafioCard, Desafios and the popups look for these on the object named Canvas.
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions), typeof(UserDataUIFill), typeof(DesafiosManager));
            var fill = canvas.GetComponent<UserDataUIFill>();
            BuyBar(b, canvas);

            // The received tab is the one open: DoResetAndReload reloads the tab that is not
            // interactable.
            var manager = canvas.GetComponent<DesafiosManager>();
            manager.service = "recibidos";
            var tabs = b.Child(canvas, "Tabs");
            manager.filtroRecibidos = b.Child(tabs, "Recibidos", typeof(Button)).GetComponent<Button>();
            manager.filtroRecibidos.interactable = false;
            manager.filtroEnviados = b.Child(tabs, "Enviados", typeof(Button)).GetComponent<Button>();
            var filters = b.Child(canvas, "Filtros");
            foreach (var name in new[] { "Todos", "Ganados", "Perdidos", "Pendientes", "Vencidos", "Rechazados" })
                manager.myPhilters.Add(b.Child(filters, name, typeof(Button)).GetComponent<Button>());
            manager.filtroTodos = manager.myPhilters[0];

            // The rows are named by their order ("0", "1", ...), each holding its card, 140 apart
            // (100 high, offset 40); a drag scrolls them up and down, and a row that passes a
            // limit is recycled to the other end.
            manager.lista = b.Child(canvas, "Lista");
            manager.scrollR = b.Child(manager.lista, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
            var rows = b.Child(manager.scrollR.gameObject, "Rows");
            manager.rowContainer = (RectTransform)rows.transform;
            manager.scrollR.content = manager.rowContainer;
            manager.scrollR.horizontal = false;
            manager.offset = 40;
            manager.topLimit = b.Child(manager.scrollR.gameObject, "TopLimit");
            manager.topLimit.transform.localPosition = new Vector3(0, 150);
            manager.BottomLimit = b.Child(manager.scrollR.gameObject, "BottomLimit");
            manager.BottomLimit.transform.localPosition = new Vector3(0, -50 - 140 * 4);
            for (int i = 0; i < 4; i++)
            {
                DesafioCardRow(b, rows, i);
                rows.transform.GetChild(i).localPosition = new Vector3(0, -50 - 140 * i);
            }
            manager.noLista = b.Hidden(b.Child(canvas, "NoLista"));
            manager.noCardsMsjText = Label(b, manager.noLista, "NoCardsMsj");
            manager.goodMsj = b.Hidden(b.Child(canvas, "DesafioEnviado"));
            manager.enviadoErrorMsj = b.Hidden(b.Child(canvas, "DesafioNoEnviado"));
            manager.noFiguMsj = b.Hidden(b.Child(canvas, "SinFigurita"));

            manager.fetchAPD = AmigosParaDesafiar(b, canvas);
            var start = StartDesafio(b, canvas);
            manager.sDM = start;

            var cuestionario = b.Hidden(b.Child(canvas, "Cuestionario", typeof(Cuestionario), typeof(AudioSource)));
            var questions = cuestionario.GetComponent<Cuestionario>();
            questions.sDM = start;
            questions.uDUF = fill;
            questions.image = b.Child(cuestionario, "Imagen", typeof(RawImage));
            questions.mediaPlayer = b.Hidden(b.Child(cuestionario, "Video", typeof(MediaPlayerCtrl))).GetComponent<MediaPlayerCtrl>();
            questions.pregunta = Label(b, cuestionario, "Pregunta");
            for (int i = 1; i <= 4; i++)
                SkeletonBuilder.Wire(questions, "respuesta" + i, Label(b, b.Child(cuestionario, "Opcion" + i, typeof(Button)), "Text"));
            questions.timeTxt = Label(b, cuestionario, "Tiempo");
            questions.msj = b.Hidden(b.Child(cuestionario, "RespuestasEnviadas"));
            questions.musicMsj = b.Hidden(b.Child(cuestionario, "Audio"));
            questions.timeOutMsj = b.Hidden(b.Child(cuestionario, "TiempoAgotado"));

            var intro = b.Hidden(b.Child(canvas, "IntroEnfrentamiento", typeof(IntroEnfrentamientoMng)));
            var introMng = intro.GetComponent<IntroEnfrentamientoMng>();
            introMng.sDM = start;
            introMng.cuestionario = cuestionario;
            introMng.timer = Label(b, intro, "Timer");
            introMng.nombreDesafiante = Label(b, intro, "NombreDesafiante");
            introMng.nombreDesafiado = Label(b, intro, "NombreDesafiado");
            introMng.desafianteNumeroFigu = Label(b, intro, "NumeroDesafiante");
            introMng.desafiadoNumeroFigu = Label(b, intro, "NumeroDesafiado");
            manager.introEnfrentamientoMng = introMng;
            // The scene's OnClick of the accept button: accept, and the countdown opens.
            var aceptar = b.Child(start.gameObject, "BotonAceptar", typeof(Button)).GetComponent<Button>();
            aceptar.onClick.AddListener(start.DoAceptar);
            aceptar.onClick.AddListener(() => intro.SetActive(true));

            // The result popup stands in the scene shrunk to nothing until SetInfo shows it.
            var result = b.Child(canvas, "FinalizarDesafio", typeof(FinalizarDesafioMng));
            result.transform.localScale = Vector3.zero;
            var finalizar = result.GetComponent<FinalizarDesafioMng>();
            finalizar.dM = manager;
            finalizar.userDataUIfill = fill;
            finalizar.winOrLose = Label(b, result, "Resultado");
            finalizar.win = b.Hidden(b.Child(result, "Ganaste"));
            finalizar.lose = b.Hidden(b.Child(result, "Perdiste"));
            finalizar.figu = b.Child(result, "Figurita", typeof(RawImage));
            finalizar.figuNum = Label(b, result, "Numero");
            finalizar.figu2Holder = b.Hidden(b.Child(result, "FiguritaRival"));
            finalizar.figu2 = b.Child(finalizar.figu2Holder, "Figurita2", typeof(RawImage));
            finalizar.figuNum2 = Label(b, finalizar.figu2Holder, "Numero2");
        }

        /// <summary>A row of the list ("0", "1", ...) with its DesafioCard.</summary>
        static void DesafioCardRow(SkeletonBuilder b, GameObject rows, int i)
        {
            var card = (DesafioCard)CardRow(b, rows, i, typeof(DesafioCard));
            card.buttonDesafio = b.Hidden(b.Child(card.gameObject, "Aceptar", typeof(Button)));
            card.buttonTerminar = b.Hidden(b.Child(card.gameObject, "Terminar", typeof(Button)));
            card.buttonPegar = b.Hidden(b.Child(card.gameObject, "Pegar", typeof(Button)));
        }

        /// <summary>The friends who hold the sticker, to challenge one of them, or a friend by e-mail.</summary>
        static GameObject AmigosParaDesafiar(SkeletonBuilder b, GameObject canvas)
        {
            var panel = b.Hidden(b.Child(canvas, "AmigosParaDesafiar", typeof(FetchAmigosParaDesafiar)));
            var fetch = panel.GetComponent<FetchAmigosParaDesafiar>();
            FriendCards(b, panel, fetch, fetch.amigos, typeof(AmigosADesafiar));
            fetch.errorMsj = b.Hidden(b.Child(panel, "SinAmigos", typeof(Text)));
            var email = b.Child(panel, "InputEmail", typeof(InputField)).GetComponent<InputField>();
            email.textComponent = Label(b, email.gameObject, "EmailText");
            return panel;
        }

        /// <summary>The received challenge to accept or reject, and the challenger's stickers to bet
        /// ("ElegirFigurita", opened by the pick button).</summary>
        static StartDesafioMng StartDesafio(SkeletonBuilder b, GameObject canvas)
        {
            var go = b.Child(canvas, "StartDesafio", typeof(StartDesafioMng));
            var start = go.GetComponent<StartDesafioMng>();
            start.nombre = Label(b, go, "Nombre");
            start.numeroFigu = Label(b, go, "Numero");
            start.pick = b.Child(go, "Figurita", typeof(RawImage));
            start.profilePick = b.Child(go, "Avatar", typeof(RawImage));
            start.border = b.Child(go, "Borde", typeof(RawImage)).GetComponent<RawImage>();

            var picker = b.Hidden(b.Child(go, "ElegirFigurita", typeof(StickerManager)));
            var sm = picker.GetComponent<StickerManager>();
            var rows = b.Child(picker, "Filas");
            sm.rowContainer = (RectTransform)rows.transform;
            sm.stickerGos = new GameObject[6];
            for (int r = 0; r < 3; r++)
            {
                var row = b.Child(rows, "Fila" + r);
                for (int k = 0; k < 2; k++) sm.stickerGos[r * 2 + k] = StickerHolderObject(b, row, "Holder" + (r * 2 + k));
            }
            start.sM = sm;
            // The scene's OnClick of the pick button: the picker opens with the challenger's stickers.
            var elegir = b.Child(go, "BotonElegir", typeof(Button)).GetComponent<Button>();
            elegir.onClick.AddListener(start.BuscarFigusDesafiado);
            elegir.onClick.AddListener(() => picker.SetActive(true));
            return start;
        }

    }
}
