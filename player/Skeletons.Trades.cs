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
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions), typeof(UserDataUIFill), typeof(IntercambiosManager));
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
            var card = (IntercambioCard)CardRow(b, rows, i, typeof(IntercambioCard));
            card.buttonIntercambio = b.Hidden(b.Child(card.gameObject, "Intercambiar", typeof(Button)));
            card.buttonPegar = b.Hidden(b.Child(card.gameObject, "Pegar", typeof(Button)));
        }

        /// <summary>A card of the trades or challenges list (DesafioCard and IntercambioCard name
        /// their inspector fields alike): sticker, border, avatar and texts.</summary>
        static Component CardRow(SkeletonBuilder b, GameObject rows, int i, System.Type cardType)
        {
            var row = b.Child(rows, i.ToString());
            var go = b.Child(row, "Card" + i, typeof(StickerHolder), cardType);
            var card = go.GetComponent(cardType);
            SkeletonBuilder.Wire(card, "cardID", i);
            SkeletonBuilder.Wire(card, "sticker", b.Child(go, "Sticker", typeof(RawImage)));
            SkeletonBuilder.Wire(card, "cardProbabilityImage", b.Child(go, "Borde", typeof(RawImage)).GetComponent<RawImage>());
            SkeletonBuilder.Wire(card, "profilepick", b.Child(go, "Avatar", typeof(RawImage)));
            foreach (var text in new[] { "stickerNumber:Number", "playerName:Name", "hora:Date", "status:Status", "estado:Estado" })
                SkeletonBuilder.Wire(card, text.Split(':')[0], Label(b, go, text.Split(':')[1]));
            return card;
        }

        /// <summary>The three friend cards (AmigosAIntercambiar or AmigosADesafiar) of a friends panel.</summary>
        static void FriendCards(SkeletonBuilder b, GameObject panel, Component fetch, System.Collections.IList amigos, System.Type cardType)
        {
            for (int i = 0; i < 3; i++)
            {
                var go = b.Child(panel, "Amigo" + i, typeof(Button), typeof(BoxCollider2D), cardType);
                var amigo = go.GetComponent(cardType);
                SkeletonBuilder.Wire(amigo, "friendCardID", i);
                SkeletonBuilder.Wire(amigo, "fetchAmigos", fetch);
                SkeletonBuilder.Wire(amigo, "friendPick", b.Child(go, "Foto", typeof(RawImage)));
                SkeletonBuilder.Wire(amigo, "friendName", Label(b, go, "Nombre"));
                amigos.Add(amigo);
            }
        }

        /// <summary>The friends who hold the sticker, to propose the trade to one of them.</summary>
        static GameObject AmigosParaIntercambiar(SkeletonBuilder b, GameObject canvas)
        {
            var panel = b.Hidden(b.Child(canvas, "AmigosParaIntercambiar", typeof(FetchAmigosParaIntercambiar)));
            var fetch = panel.GetComponent<FetchAmigosParaIntercambiar>();
            FriendCards(b, panel, fetch, fetch.amigos, typeof(AmigosAIntercambiar));
            fetch.lvlTxt = Label(b, panel, "Nivel");
            fetch.errorMsj = b.Hidden(b.Child(panel, "SinAmigos", typeof(Text)));
            return panel;
        }
    }
}
