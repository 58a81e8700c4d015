// Skeletons of the Intercambios scene (jobs 21-23): the list of IntercambioCard rows with its
// tabs and filters, the friends to propose a trade to, the received trade to answer with the
// proposer's stickers to pick from ("ElegirFigurita", opened by its button), and the result.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        static void Intercambios(SkeletonBuilder b)
        {
            // IntercambioCard, Intercambios and FetchAmigosParaIntercambiar look for these on "Canvas".
            var canvas = b.Root("Canvas", typeof(Canvas), typeof(InterfaceActions), typeof(UserDataUIFill), typeof(IntercambiosManager));
            var actions = canvas.GetComponent<InterfaceActions>();
            actions.particleCooldown = 1f;
            actions.popUp = PopUp(b, canvas, "PopUp");
            actions.blackPanel2 = b.Hidden(b.Child(canvas, "BlackPanel2", typeof(Animator)));
            b.Child(actions.blackPanel2, "CenterButton");
            var fill = canvas.GetComponent<UserDataUIFill>();
            BuyBar(b, canvas);

            // The received tab is the one open: DoResetAndReload reloads the tab that is not
            // interactable.
            var manager = canvas.GetComponent<IntercambiosManager>();
            manager.service = "recibidos";
            var tabs = b.Child(canvas, "Tabs");
            manager.filtroRecibidos = b.Child(tabs, "Recibidos", typeof(Button)).GetComponent<Button>();
            manager.filtroRecibidos.interactable = false;
            manager.filtroEnviados = b.Child(tabs, "Enviados", typeof(Button)).GetComponent<Button>();
            var filters = b.Child(canvas, "Filtros");
            foreach (var name in new[] { "Todos", "Concretados", "Pendientes", "Vencidos", "Rechazados" })
                manager.myPhilters.Add(b.Child(filters, name, typeof(Button)).GetComponent<Button>());
            manager.filtroTodos = manager.myPhilters[0];

            // The rows are named by their order ("0", "1", ...), each holding its card.
            manager.lista = b.Child(canvas, "Lista");
            manager.scrollR = b.Child(manager.lista, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
            var rows = b.Child(manager.scrollR.gameObject, "Rows");
            manager.rowContainer = (RectTransform)rows.transform;
            for (int i = 0; i < 4; i++) IntercambioCardRow(b, rows, i);
            manager.noLista = b.Hidden(b.Child(canvas, "NoLista"));
            manager.noCardsMsjText = Label(b, manager.noLista, "NoCardsMsj");
            manager.goodMsj = b.Hidden(b.Child(canvas, "IntercambioEnviado"));
            manager.enviadoErrorMsj = b.Hidden(b.Child(canvas, "IntercambioNoEnviado"));
            manager.noFiguMsj = b.Hidden(b.Child(canvas, "SinFigurita"));
            manager.fetchAPD = AmigosParaIntercambiar(b, canvas);

            var go = b.Child(canvas, "StartIntercambio", typeof(StartIntercambioMng));
            var start = go.GetComponent<StartIntercambioMng>();
            start.nombre = Label(b, go, "Nombre");
            start.numeroFigu = Label(b, go, "Numero");
            start.pick = b.Child(go, "Figurita", typeof(RawImage));
            start.profilePick = b.Child(go, "Avatar", typeof(RawImage));
            start.border = b.Child(go, "Borde", typeof(RawImage)).GetComponent<RawImage>();
            // The proposer's stickers: this StickerManager loads them (not the player's own
            // missing ones) once its button opens the panel.
            var picker = b.Hidden(b.Child(go, "ElegirFigurita"));
            start.sM = PickStickerGrid(b, picker, "Elegir", 3);
            start.sM.figuritasParaPedirDesafio = true;
            var elegir = b.Child(go, "BotonElegir", typeof(Button)).GetComponent<Button>();
            elegir.onClick.AddListener(start.BuscarFigus);
            elegir.onClick.AddListener(() => picker.SetActive(true));

            // The result stands in the scene shrunk to nothing until SetInfo shows it.
            var result = b.Child(canvas, "FinalizarIntercambio", typeof(FinalizarIntercambioMng));
            result.transform.localScale = Vector3.zero;
            var finalizar = result.GetComponent<FinalizarIntercambioMng>();
            finalizar.intercambiosMng = manager;
            finalizar.userDataUIfill = fill;
            finalizar.figu = b.Child(result, "MiFigurita", typeof(RawImage));
            finalizar.figuNum = Label(b, result, "MiNumero");
            finalizar.border = b.Child(result, "MiBorde", typeof(RawImage)).GetComponent<RawImage>();
            finalizar.figu2 = b.Child(result, "FiguritaRival", typeof(RawImage));
            finalizar.figuNum2 = Label(b, result, "NumeroRival");
            finalizar.border2 = b.Child(result, "BordeRival", typeof(RawImage)).GetComponent<RawImage>();
        }

        /// <summary>A row of the list ("0", "1", ...) with its IntercambioCard.</summary>
        static void IntercambioCardRow(SkeletonBuilder b, GameObject rows, int i)
        {
            var row = b.Child(rows, i.ToString());
            var go = b.Child(row, "Card" + i, typeof(StickerHolder), typeof(IntercambioCard));
            var card = go.GetComponent<IntercambioCard>();
            card.cardID = i;
            card.sticker = b.Child(go, "Sticker", typeof(RawImage));
            card.cardProbabilityImage = b.Child(go, "Borde", typeof(RawImage)).GetComponent<RawImage>();
            card.profilepick = b.Child(go, "Avatar", typeof(RawImage));
            card.stickerNumber = Label(b, go, "Number");
            card.playerName = Label(b, go, "Name");
            card.hora = Label(b, go, "Date");
            card.status = Label(b, go, "Status");
            card.estado = Label(b, go, "Estado");
            card.buttonIntercambio = b.Hidden(b.Child(go, "Intercambiar", typeof(Button)));
            card.buttonPegar = b.Hidden(b.Child(go, "Pegar", typeof(Button)));
        }

        /// <summary>The friends who hold the sticker, to propose the trade to one of them.</summary>
        static GameObject AmigosParaIntercambiar(SkeletonBuilder b, GameObject canvas)
        {
            var panel = b.Hidden(b.Child(canvas, "AmigosParaIntercambiar", typeof(FetchAmigosParaIntercambiar)));
            var fetch = panel.GetComponent<FetchAmigosParaIntercambiar>();
            for (int i = 0; i < 3; i++)
            {
                var go = b.Child(panel, "Amigo" + i, typeof(Button), typeof(BoxCollider2D), typeof(AmigosAIntercambiar));
                var amigo = go.GetComponent<AmigosAIntercambiar>();
                amigo.friendCardID = i;
                amigo.fetchAmigos = fetch;
                amigo.friendPick = b.Child(go, "Foto", typeof(RawImage));
                amigo.friendName = Label(b, go, "Nombre");
                fetch.amigos.Add(amigo);
            }
            fetch.lvlTxt = Label(b, panel, "Nivel");
            fetch.errorMsj = b.Hidden(b.Child(panel, "SinAmigos", typeof(Text)));
            return panel;
        }
    }
}
