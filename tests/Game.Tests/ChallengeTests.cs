/*
 * Drives the challenge screens end to end against the in-process server: each test logs a seeded
 * user in, steps the scenes through `Do` command strings, and checks both the UI text and
 * `server.State`. The private helpers are the shared steps of the flow: open the list, challenge a
 * missing sticker, accept a received challenge, finish a sent one, answer the questions and
 * refetch the sent tab. The tests chain these helpers in that order. Several tests also change the
 * seeded challenges before logging in, so the list they see depends on those rows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 24-27: the challenges list, sending one, accepting and playing it, finishing it.
    public class ChallengeTests : PlayerTest
    {
        /// <summary>
        /// Opens the list only after logging in, so the scene loads with that user's session.
        /// </summary>
        void OpenDesafios(string user, string pass)
        {
            LogIn(user, pass);
            Do("load Desafios");
        }

        /// <summary>From My Stickers: a missing sticker's view (in the "faltantes" grid), challenge
        /// it; Desafios opens with the friends who hold it.</summary>
        void ChallengeMissingSticker(string holder)
        {
            // Leaves the game in the Desafios scene with the friend cards filled; the tests then
            // send from there.
            Do("load My Stickers", "call Canvas StickerManager.GetFiguritasByCategory faltantes",
                "call Canvas StickerManager.ViewSticker " + holder, "call StickerView StickerViewManager.DesafiarSticker", "wait 2");
        }

        /// <summary>The received challenge on Card0: its sticker to bet picked from the
        /// challenger's, accepted, then the countdown to the questions.</summary>
        string Accept(string holder)
        {
            // Returns the output of the whole command run, which holds the text set on each object
            // along the way, so callers can check the intro screen after it has gone.
            return Do("call Card0 DesafioCard.SendInfo StartDesafio", "click StartDesafio/BotonElegir",
                "call StartDesafio StartDesafioMng.ElegirFigurita " + holder, "click StartDesafio/BotonAceptar", "wait 6");
        }

        /// <summary>The sent challenge on Card0, answered by the other side: its questions again.</summary>
        void Finish()
        {
            // Works on Card0 of the sent tab, so the sent challenge to finish must sort first
            // there.
            Do("call Canvas DesafiosManager.FirstFill enviados", "call Card0 DesafioCard.SendInfoFinalizar",
                "call Canvas DesafiosManager.BuscarPreguntas Card0", "wait 6");
        }

        /// <summary>Answers the four questions as they show, all right or all wrong.</summary>
        void Answer(bool right)
        {
            // Four rounds, one per question; each round reads the question that is currently
            // shown.
            for (int i = 0; i < 4; i++)
            {
                // Matches the on-screen question to the server's by its `Es` text; `First` throws
                // if the text matches none.
                var q = server.State.Questions.First(x => x.Es == Text("Cuestionario/Pregunta"));
                // The wrong pick is the next option, wrapping from 4 to 1: Correct 2 gives 3, and
                // Correct 4 gives 4 % 4 + 1 = 1. This only stays inside 1 to 4 if Correct is in
                // that range.
                Do("call Cuestionario Cuestionario.SetOpcion " + (right ? q.Correct : q.Correct % 4 + 1));
                // Moves on only between questions, so four answers take three calls and the fourth
                // answer is left as the last.
                if (i < 3) Do("call Cuestionario Cuestionario.ChangeAnswers");
            }
        }

        /// <summary>The sent list fetched again: not from the cache, its old rows cleared.</summary>
        void ShowSent()
        {
            // The reset comes before the clear and the fill, so the fill asks the server again and
            // writes into emptied rows.
            Do("call Canvas DesafiosManager.DoReset true", "call Canvas DesafiosManager.ClearDesafios",
                "call Canvas DesafiosManager.FirstFill enviados");
        }

        /// <summary>
        /// Reaches the child through its parent's transform, which in Unity also finds an inactive
        /// child, so a hidden button reads as false instead of failing the lookup.
        /// </summary>
        static bool Shown(string parent, string child)
        {
            return GameObject.Find(parent).transform.Find(child).gameObject.activeSelf;
        }

        /// <summary>
        /// `First` throws when no challenge has that id, so a wrong id fails the test at once.
        /// </summary>
        GameServer.Challenge Challenge(int id) { return server.State.Challenges.First(c => c.Id == id); }

        [Fact]
        public void TheListShowsReceivedAndSentChallengesAndFiltersThem()
        {
            OpenDesafios("ana", "ana123");

            // Card0 of the default received tab holds the seeded challenge sent to ana by beto.
            Assert.Equal("beto", Text("Card0/Name"));
            Assert.Equal("#8", Text("Card0/Number"));
            Assert.Equal("2024-05-02 18:30:00", Text("Card0/Date"));
            Assert.Equal("PENDIENTE", Text("Card0/Status"));
            Assert.Equal("Acepta o rechaza el desafío", Text("Card0/Estado"));
            Assert.True(Shown("Card0", "Aceptar"));

            // Switches to the sent tab, where the one seeded sent challenge has already been
            // answered, so it offers Terminar.
            Do("call Canvas DesafiosManager.FirstFill enviados");
            Assert.Equal("carla", Text("Card0/Name"));
            Assert.Equal("DESAFIADO HA RESPONDIDO", Text("Card0/Estado"));
            Assert.True(Shown("Card0", "Terminar"));
            // Only one challenge is sent, so the second card is collapsed to zero scale.
            Assert.Equal(Vector3.zero, GameObject.Find("Card1").transform.localScale);

            // A filter with no match hides the list and fills the empty message for that filter.
            Do("call Canvas DesafiosManager.ChangePhilter ganados", "call Canvas DesafiosManager.SetNoCardMsj ganados");
            Assert.False(Active("Lista"));
            Assert.Equal("ganados", Text("NoLista/NoCardsMsj"));
            // The pending filter brings the list back with the answered sent challenge still on
            // Card0.
            Do("call Canvas DesafiosManager.ChangePhilter pendientes");
            Assert.True(Active("Lista"));
            Assert.Equal("carla", Text("Card0/Name"));
        }

        /// <summary>
        /// Rows after challenge 2 sort by age as ids 10 to 14, so the fifth and sixth rows are ids
        /// 13 and 14, with stickers 84 and 85.
        /// </summary>
        [Fact]
        public void ASentListLongerThanTheCardsScrollsOnToItsLastChallenges()
        {
            // Five more sent by ana, each a day older than the one before: six in the sent list, four cards.
            for (int i = 0; i < 5; i++)
                server.State.Challenges.Add(new GameServer.Challenge { Id = 10 + i, Desafiante = 1, Desafiado = 2, FiguritaDesafiado = 81 + i,
                    StatusDescription = GameServer.GameState.StatusText(0), Questions = new int[0], Created = Challenge(2).Created.AddDays(-1 - i) });
            // The extra rows are added before login, so the first fetch already returns them.
            OpenDesafios("ana", "ana123");
            // Dragging the last card onto the first scrolls the list three rows on.
            Do("call Canvas DesafiosManager.FirstFill enviados", "drag Card3 Card0");

            // The two rows scrolled off the top come back at the bottom with the fifth and sixth.
            Assert.Equal("#4", Text("Card0/Number"));
            // Stickers 84 and 85 show as #4 and #5, which proves the recycled cards took the later
            // rows.
            Assert.Equal("#5", Text("Card1/Number"));
        }

        /// <summary>
        /// Checks that a forced refetch replaces the status held in the cached sent list.
        /// </summary>
        [Fact]
        public void TheSentListFetchedAgainWhenTheSceneOpensShowsTheNewStatus()
        {
            // beto (no challenge notifications, so no reload on entering) sees his challenge to ana pending.
            LogIn("beto", "beto123");
            // The status is taken from the first fetch, so a stale cached copy would still say
            // PENDIENTE after the server changes.
            Do("load Desafios", "call Canvas DesafiosManager.FirstFill enviados");
            Assert.Equal("PENDIENTE", Text("Card0/Status"));

            // ana rejects it; the list is asked for afresh and the scene opens again on the sent tab.
            Challenge(1).Status = 9;
            // The description is set along with the code, because the card shows the server's
            // text.
            Challenge(1).StatusDescription = GameServer.GameState.StatusText(9);
            // The saved service picks the tab that the scene opens on.
            PlayerPrefs.SetString("SERVICE", "enviados");
            // Without the reset, the reload would show the cached list and its old status.
            Do("call Canvas DesafiosManager.DoReset true", "load Desafios");
            Assert.Equal("RECHAZADO", Text("Card0/Status"));
        }

        /// <summary>
        /// Covers a sticker fetch that fails while a card opens its album info.
        /// </summary>
        [Fact]
        public void AStickerWhoseDataFailsToLoadLeavesTheListUsable()
        {
            OpenDesafios("ana", "ana123");
            // The card's sticker is gone from the server: fetching it fails.
            int id = int.Parse(GameObject.Find("Card0").GetComponent<DesafioCard>().figuritaID);
            server.State.Stickers.RemoveAll(s => s.Id == id);
            // The fetch fails, yet the scene must stay put and the loading overlay must come down.
            Do("call Canvas DesafiosManager.SendAlbumInfo Card0");

            Assert.Equal("Desafios", Scene);
            Assert.False(Active("Loading(Clone)"));
        }

        [Fact]
        public void AMissingStickerIsChallengedFromAFriendWhoHoldsIt()
        {
            LogIn("ana", "ana123");
            var log = new StringWriter();
            // Swaps the log writer set up by the test base for one the test can read, to look for
            // an exception.
            Debug.Writer = log;
            ChallengeMissingSticker("Sticker1");

            Assert.Equal("Desafios", Scene);
            // The first friend card shows the only holder.
            Assert.Equal("beto", Text("Amigo0/Nombre"));
            // Only beto holds #6: the other cards stay empty, and fill without throwing.
            Assert.Equal("", Text("Amigo1/Nombre"));
            // Empty friend cards must fill without a dictionary lookup failing, which would only
            // show in the log.
            Assert.DoesNotContain("KeyNotFoundException", log.ToString());

            // Picking the first friend sends the challenge at once.
            Do("call Canvas InterfaceActions.SetFriendIdToUse Amigo0");
            Assert.True(Active("DesafioEnviado"));
            var ch = server.State.Challenges.Last();
            // The new row carries challenger 1, challenged 2, sticker 86 and status 0, the same
            // status that the list shows as pending.
            Assert.Equal(new[] { 1, 2, 86, 0 }, new[] { ch.Desafiante, ch.Desafiado, ch.FiguritaDesafiado, ch.Status });

            // A second send for the same friend and sticker is refused with the duplicate message.
            Do("call Canvas InterfaceActions.SetFriendIdToUse Amigo0");
            Assert.Equal("Ya hay un desafío con este usuario por esta figurita.", Text("ErrorMsj(Clone)/Message"));
        }

        [Fact]
        public void ChallengingByEmailSendsItOrShowsWhyNot()
        {
            LogIn("ana", "ana123");
            ChallengeMissingSticker("Sticker1");

            // An address that belongs to no player gives the invite-to-play error.
            Do("set InputEmail nadie@example.com", "call Canvas InterfaceActions.SetFriendWhithEmailIdToUse EmailText");
            Assert.Equal("Tu amigo aún no está jugando a Soy Luna Sticker Game. ¡Ingresa a amigos e invítalo a jugar!", Text("ErrorMsjMail(Clone)/Message"));
            // The failed attempt also clears the input.
            Assert.Equal("", Text("InputEmail/EmailText"));
            // The first error popup is destroyed before the next try, so the next assert reads the
            // new message.
            Do("call ErrorMsjMail(Clone) ErrorMsj.DoDestroy", "set InputEmail carla@example.com",
                "call Canvas InterfaceActions.SetFriendWhithEmailIdToUse EmailText");
            // A player who does not hold the sticker gets the no-sticker error.
            Assert.Equal("Tu amigo no tiene el sticker que estás buscando. Prueba con otro amigo.", Text("ErrorMsjMail(Clone)/Message"));

            Do("set InputEmail beto@example.com", "call Canvas InterfaceActions.SetFriendWhithEmailIdToUse EmailText");
            Assert.True(Active("DesafioEnviado"));
            // The two seeded challenges plus this one make three.
            Assert.Equal(3, server.State.Challenges.Count);
        }

        [Fact]
        public void TheChallengedPicksAStickerAcceptsAndAnswersTheFourQuestions()
        {
            OpenDesafios("ana", "ana123");
            // Holder1 is the challenger's sticker bet in return.
            var output = Accept("Holder1");

            Assert.Contains("Canvas/IntroEnfrentamiento/NombreDesafiante: \"beto\"", output);
            Assert.Contains("Canvas/IntroEnfrentamiento/NumeroDesafiado: \"#6\"", output);
            Assert.True(Active("Cuestionario"));
            // The first question's first option confirms that the questionnaire is filled from the
            // server.
            Assert.Equal("Cinco", Text("Cuestionario/Opcion1/Text"));
            Answer(true);

            Assert.True(Active("RespuestasEnviadas"));
            var ch = Challenge(1);
            // After the challenged side answers, status 2 stands for answered, and the bet sticker
            // 86 is recorded as the challenger's.
            Assert.Equal(2, ch.Status);
            Assert.Equal(86, ch.FiguritaDesafiante);
            // All four answers were right, so the score is 4.
            Assert.Equal(4, ch.ScoreDesafiado);
        }

        [Fact]
        public void RejectingAChallengeEndsItAndTheListShowsItRejected()
        {
            OpenDesafios("ana", "ana123");
            // Rejecting from the start panel sets status 9 on the server.
            Do("call Card0 DesafioCard.SendInfo StartDesafio", "call StartDesafio StartDesafioMng.RechasarDesafio");
            Assert.Equal(9, Challenge(1).Status);

            // The reload refetches the list, so the card shows the new status and hides Aceptar.
            Do("call Canvas DesafiosManager.DoResetAndReload true");
            Assert.Equal("RECHAZADO", Text("Card0/Status"));
            Assert.False(Shown("Card0", "Aceptar"));
        }

        [Fact]
        public void TheChallengerFinishesAndTheSideWithMoreRightAnswersWinsTheSticker()
        {
            // The question ids are fixed so that the audio question 6 comes first.
            Challenge(2).Questions = new[] { 6, 1, 2, 4 };
            OpenDesafios("ana", "ana123");
            Finish();
            Assert.True(Active("Cuestionario"));
            // The audio question plays its own file (uploads/preguntas/mediaFiles/6.mp3).
            Assert.Equal("6", GameObject.Find("Cuestionario").GetComponent<AudioSource>().clip.name);
            Answer(true);

            // The challenger answers all four right against the other side's stored score, so the
            // result is a win with sticker #16.
            Assert.Equal("Ganaste el desafio!!", Text("FinalizarDesafio/Resultado"));
            Assert.Equal("16", Text("FinalizarDesafio/Numero"));
            Assert.True(Shown("FinalizarDesafio", "Ganaste"));
            Assert.Equal(3, Challenge(2).Status);
            // After the win, each side holds one of sticker 96.
            Assert.Equal(1, server.State.Held(ServerUser("ana"), 96));
            Assert.Equal(1, server.State.Held(ServerUser("carla"), 96));

            ShowSent();
            // The refetched sent list shows the win.
            Assert.Equal("GANADO", Text("Card0/Status"));

            // Another answered one, newer so on Card0, finished with fewer right answers: ana's bet #19 goes to carla.
            server.State.Challenges.Add(new GameServer.Challenge { Id = 3, Desafiante = 1, Desafiado = 3, FiguritaDesafiado = 83, FiguritaDesafiante = 99,
                Status = 2, StatusDescription = GameServer.GameState.StatusText(2), Agreed = true, Questions = Challenge(2).Questions, ScoreDesafiado = 2,
                Created = Challenge(1).Created.AddDays(1) });
            // Reloading the scene makes it fetch the newly added challenge 3.
            Do("load Desafios");
            ShowSent();
            Finish();
            // All wrong gives a score of 0 against ScoreDesafiado 2, so the challenger loses.
            Answer(false);

            Assert.Equal("Perdiste el desafio...", Text("FinalizarDesafio/Resultado"));
            Assert.Equal("19", Text("FiguritaRival/Numero2"));
            // The bet sticker 99 moves from ana to carla.
            Assert.Equal(0, server.State.Held(ServerUser("ana"), 99));
            Assert.Equal(1, server.State.Held(ServerUser("carla"), 99));
        }

        [Fact]
        public void CancellingWhileFinishingGivesTheStickerToTheOtherSide()
        {
            OpenDesafios("ana", "ana123");
            Finish();
            // Cancelling halfway through the questions counts as abandoning the challenge.
            Do("call Canvas DesafiosManager.CancelarDesafio");
            ShowSent();

            // Status 13 is the abandoned state, and sticker 85 moves to the other side.
            Assert.Equal(13, Challenge(2).Status);
            Assert.Equal(0, server.State.Held(ServerUser("ana"), 85));
            Assert.Equal(1, server.State.Held(ServerUser("carla"), 85));
            // The card shows the abandoned text and the lost-sticker text.
            Assert.Equal("PERDIDO", Text("Card0/Status"));
            Assert.Equal("ABANDONASTE EL DESAFÍO, HAS PERDIDO EL STICKER", Text("Card0/Estado"));
        }
    }
}
