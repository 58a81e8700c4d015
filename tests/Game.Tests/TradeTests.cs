/*
 * Exercises the trade screens against the fake server's trade records: the Intercambios list with
 * its tabs and filter, proposing a trade from a missing sticker's view, and answering a received
 * trade from the other account. OpenFriendsFor finds a missing sticker's card by scanning every
 * text the session shows, Propose adds choosing the first friend, and Part and Texture read a
 * child object and its RawImage texture name. Server-side checks use user ids, sticker ids and
 * status codes, while the screens show printed numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 21-23: the list of trades, proposing one for a missing sticker, answering a received one.
    public class TradeTests : PlayerTest
    {
        /// <summary>From the missing sticker's view in My Stickers, opens the friends who hold it.</summary>
        void OpenFriendsFor(int number)
        {
            // The wait lets the missing category arrive before its texts are scanned.
            Do("load My Stickers", "call Canvas StickerManager.GetFiguritasByCategory faltantes", "wait 2");
            // Session.Texts pairs object paths with their texts. First throws if no card shows the
            // number, which fails the test early.
            string path = Session.Texts().First(t => t.Key.EndsWith("/StickerNumber") && t.Value == "#" + number).Key;
            // For ".../Sticker3/StickerNumber", reversing gives StickerNumber then Sticker3, and
            // skipping one leaves Sticker3, the card to open.
            string holder = path.Split('/').Reverse().Skip(1).First();
            // IntercambiarSticker opens the friends who hold the sticker. The wait lets that
            // request answer.
            Do("call Canvas StickerManager.ViewSticker " + holder, "call StickerView StickerViewManager.IntercambiarSticker", "wait 1");
        }

        /// <summary>Proposes a trade for the missing sticker to the friend on the first card.</summary>
        void Propose(int number)
        {
            OpenFriendsFor(number);
            Do("call Canvas InterfaceActions.SetFriendIdToUse Amigo0");
        }

        /// <summary>
        /// Unlike GameObject.Find, Transform.Find also reaches inactive children. Callers can
        /// therefore check activeSelf on a hidden part, but the owner itself must be active.
        /// </summary>
        static GameObject Part(string owner, string part) { return GameObject.Find(owner).transform.Find(part).gameObject; }

        /// <summary>
        /// Texture returns the texture's name, so a card still showing the default avatar returns
        /// "avatar_usuario_m".
        /// </summary>
        static string Texture(string owner, string part) { return Part(owner, part).GetComponent<RawImage>().texture.name; }

        [Fact]
        public void TheListShowsReceivedAndSentTradesByTabAndFilter()
        {
            LogIn("ana", "ana123");
            Do("load Intercambios");
            // The received tab is the default, and a received trade offers the Intercambiar
            // button.
            Assert.Equal("#14", Text("Card0/Number"));
            Assert.Equal("carla", Text("Card0/Name"));
            Assert.Equal("2024-05-02 09:15:00", Text("Card0/Date"));
            Assert.Equal("TE HAN ENVIADO UN INTERCAMBIO", Text("Card0/Estado"));
            Assert.True(Part("Card0", "Intercambiar").activeSelf);

            Do("call Canvas IntercambiosManager.FirstFill enviados");
            Assert.Equal("beto", Text("Card0/Name"));
            Assert.Equal("INTERCAMBIO ENVIADO", Text("Card0/Estado"));
            // With no finished trades, the filter hides Lista, and SetNoCardMsj shows the filter's
            // name in its place.
            Do("call Canvas IntercambiosManager.ChangePhilter concretados", "call Canvas IntercambiosManager.SetNoCardMsj concretados");
            Assert.False(Active("Lista"));
            Assert.Equal("concretados", Text("NoLista/NoCardsMsj"));

            // Another scene may ask for the sent tab, once.
            PlayerPrefs.SetString("SERVICE", "enviados");
            Do("load Intercambios");
            Assert.Equal("#20", Text("Card0/Number"));
            // Reading the key resets it to "VACIO".
            Assert.Equal("VACIO", PlayerPrefs.GetString("SERVICE"));
        }

        [Fact]
        public void TwoPushesAtOnceReloadTheReceivedTradesWithoutError()
        {
            LogIn("ana", "ana123");
            Do("load Intercambios");
            var log = new StringWriter();
            // Log output is captured so the test can search it for an exception name.
            Debug.Writer = log;
            // Two pushes arrive in the same frame: both reloads are asked for before either reply.
            for (int i = 0; i < 2; i++)
                OneSignal.DeliverPush("Intercambio", "Te han enviado un intercambio", new Dictionary<string, object>());
            // One second lets both replies arrive.
            Do("wait 1");

            // The overlapping reloads must log no ArgumentException. They must end with the list
            // filled and no loading overlay left.
            Assert.DoesNotContain("ArgumentException", log.ToString());
            Assert.Equal("#14", Text("Card0/Number"));
            Assert.False(Active("Loading(Clone)"));
        }

        [Fact]
        public void AStickerWhoseDataFailsToLoadLeavesTheListUsable()
        {
            LogIn("ana", "ana123");
            Do("load Intercambios");
            // The card's sticker is gone from the server: fetching it fails.
            int id = int.Parse(GameObject.Find("Card0").GetComponent<IntercambioCard>().figuritaID);
            server.State.Stickers.RemoveAll(s => s.Id == id);
            // SendAlbumInfo fetches the removed sticker's data, and that fetch fails.
            Do("call Canvas IntercambiosManager.SendAlbumInfo Card0");

            Assert.Equal("Intercambios", Scene);
            // The failure must take down the loading overlay rather than leave the list covered.
            Assert.False(Active("Loading(Clone)"));
        }

        [Fact]
        public void AProposalGoesToTheChosenFriendAmongThoseWhoHoldTheSticker()
        {
            // Giving the third user a copy of sticker 95 makes two friends hold it.
            ServerUser("carla").Own(95).Count = 1;
            LogIn("ana", "ana123");
            OpenFriendsFor(15);

            Assert.Equal("Intercambios", Scene);
            Assert.Equal("beto", Text("Amigo0/Nombre"));
            Assert.Equal("carla", Text("Amigo1/Nombre"));
            // Each friend's picture lands on that friend's card.
            foreach (var amigo in new[] { "Amigo0", "Amigo1" })
                Assert.NotEqual("avatar_usuario_m", Texture(amigo, "Foto"));

            Do("call Canvas InterfaceActions.SetFriendIdToUse Amigo1");
            Assert.True(Active("IntercambioEnviado"));
            // The new trade records the requesting user 1, the requested user 3, sticker 95 and
            // status 0, which a rejection later changes to 2.
            Assert.Contains(server.State.Trades, t => t.Solicitante == 1 && t.Solicitado == 3 && t.FiguritaSolicitado == 95 && t.Status == 0);
            // The proposal leaves the proposer with 4 extra trades on the server.
            Assert.Equal(4, ServerUser("ana").IntercambiosExtras);
        }

        [Fact]
        public void ARefusedProposalShowsTheServersReason()
        {
            // With no extra trades left, the server refuses the next proposal.
            ServerUser("ana").IntercambiosExtras = 0;
            LogIn("ana", "ana123");
            Propose(15);
            Assert.StartsWith("¡NO TIENES INTERCAMBIOS!", Text("ErrorMsj(Clone)/Message"));
            // No trade for sticker 95 was stored.
            Assert.DoesNotContain(server.State.Trades, t => t.FiguritaSolicitado == 95);

            // A sticker no friend has free to give (beto's #20 is held by ana's open trade): the view
            // says so.
            OpenFriendsFor(20);
            Assert.Equal("My Stickers", Scene);
            // The view stays in My Stickers and shows ErrorIntercambio instead of a friends list.
            Assert.True(Active("ErrorIntercambio"));
        }

        [Fact]
        public void TheOtherUserAcceptsATradeAndBothUsersStickersChange()
        {
            LogIn("ana", "ana123");
            // The proposal goes to the first friend card. The second user then logs in and answers
            // it.
            Propose(6);
            LogInAgainAs("beto", "beto123");
            // SendInfo fills the StartIntercambio panel with the proposer and the sticker asked
            // for.
            Do("load Intercambios", "call Card0 IntercambioCard.SendInfo StartIntercambio");
            Assert.Equal("ana", Text("StartIntercambio/Nombre"));
            Assert.Equal("#6", Text("StartIntercambio/Numero"));

            // The button opens ana's stickers that beto is missing; beto picks #19.
            Do("click StartIntercambio/BotonElegir");
            Assert.Equal("#8", Text("ElegirHolder0/StickerNumber"));
            Assert.Equal("#19", Text("ElegirHolder1/StickerNumber"));
            // Picking ElegirHolder1 chooses #19, and DoAceptar completes the trade.
            Do("call StartIntercambio StartIntercambioMng.ElegirFigurita ElegirHolder1", "call StartIntercambio StartIntercambioMng.DoAceptar");

            // The final panel shows the numbers without the "#" prefix.
            Assert.Equal("19", Text("FinalizarIntercambio/MiNumero"));
            Assert.Equal("6", Text("FinalizarIntercambio/NumeroRival"));
            Assert.Equal(Vector3.one, GameObject.Find("FinalizarIntercambio").transform.localScale);
            // One copy moved each way: each user gains the sticker the other gave and keeps none
            // of the one given away.
            Assert.Equal(1, server.State.Held(ServerUser("beto"), 99));
            Assert.Equal(0, server.State.Held(ServerUser("beto"), 86));
            Assert.Equal(1, server.State.Held(ServerUser("ana"), 86));
            Assert.Equal(0, server.State.Held(ServerUser("ana"), 99));

            // The card of the done trade: its border is the sticker beto got (#19, not #6's gold).
            Do("call Canvas IntercambiosManager.DoResetAndReload true");
            Assert.Equal("INTERCAMBIO ACEPTADO", Text("Card0/Estado"));
            Assert.Equal("B_luna", Texture("Card0", "Borde"));
        }

        [Fact]
        public void RejectingAReceivedTradeClosesIt()
        {
            LogIn("ana", "ana123");
            Do("load Intercambios", "call Card0 IntercambioCard.SendInfo StartIntercambio",
                "call StartIntercambio StartIntercambioMng.RechasarIntercambio");

            // Rejecting sets the trade's status to 2, where a pending trade is 0.
            Assert.Equal(2, server.State.Trades.Find(t => t.Id == 1).Status);
            Assert.Equal("INTERCAMBIO RECHAZADO", Text("Card0/Estado"));
            // The rejected trade frees one copy of sticker 94 for this user.
            Assert.Equal(1, server.State.Free(ServerUser("ana"), 94));
        }
    }
}
