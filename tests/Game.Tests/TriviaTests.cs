/*
 * Plays Trivia rounds against the fake server. OpenTrivia logs in and requests a round, Round is
 * the server's latest trivia, and Question(i) looks up that round's i-th question, so assertions
 * compare the screen with the server's data. Answer picks options through CurrentTrivia.SetOpcion.
 * Each test then checks the round's Status, the credits saved and the trivias left for the day.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Job 28: the Trivia scene, reached from the Menu: a round to each of its ends, and the
    // trivias left for the day.
    public class TriviaTests : PlayerTest
    {
        void OpenTrivia()
        {
            LogIn("ana", "ana123");
            Do("call Canvas InterfaceActions.ClosePanelAndLoadScene Trivia", "call Canvas_Trivias TriviaManager.RequestTrivia");
        }

        /// <summary>
        /// Round is re-read on every use, so it follows a new round. Last throws if the server
        /// holds no trivia.
        /// </summary>
        GameServer.Trivia Round { get { return server.State.Trivias.Last(); } }

        /// <summary>
        /// Round.Questions holds question ids, in the order they are asked.
        /// </summary>
        GameServer.Question Question(int i) { return server.State.Questions.First(q => q.Id == Round.Questions[i]); }

        /// <summary>Answers the round's four questions, the first `right` of them right.</summary>
        void Answer(int right)
        {
            for (int i = 0; i < 4; i++)
                Do("call Canvas_Trivias CurrentTrivia.SetOpcion " + (i < right ? Question(i).Correct : Question(i).Correct % 4 + 1));
        }

        [Fact]
        public void AWonRoundShowsEachQuestionWithItsMediaAndSavesThePrizeAsCredits()
        {
            LogIn("ana", "ana123");
            Do("call Canvas InterfaceActions.ClosePanelAndLoadScene Trivia");
            Assert.Equal("Trivia", Scene);
            // The count of trivias left sits inside markup, so the test looks for ">3<".
            Assert.Contains(">3<", Text("Header/Disponibles"));
            Assert.True(Active("Jugar"));

            Do("call Canvas_Trivias TriviaManager.RequestTrivia");
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(Question(i).Es, Text("Preguntas/Pregunta"));
                Assert.Equal(Question(i).OptionsEs[0], Text("Opcion1/Text"));
                // A question without media has a null MediaFile, which is treated as "".
                string media = Question(i).MediaFile ?? "";
                Assert.Equal(media.EndsWith("mp4"), Active("VideoPlayer"));
                // For a video, the player's file name must end with the question's media file.
                if (media.EndsWith("mp4")) Assert.EndsWith(media, Object.FindObjectOfType<MediaPlayerCtrl>().m_strFileName);
                Do("call Canvas_Trivias CurrentTrivia.SetOpcion " + Question(i).Correct);
            }
            Assert.Equal("Ganada", Text("FinTrivia/Ganada/Text"));
            Assert.Equal("ganada", Round.Status);

            Do("call Canvas_Trivias TriviaManager.GuardarCreditos");
            Assert.True(Active("CreditosGuardados"));
            // The user started with 120 credits, so the saved prize is 10.
            Assert.Equal(130, ServerUser("ana").Credits);

            Do("call Canvas_Trivias TriviaManager.PlayAnotherTrivia");
            // Playing again leaves one trivia fewer and closes the end panel.
            Assert.Contains(">2<", Text("Header/Disponibles"));
            Assert.False(Active("FinTrivia"));
        }

        [Fact]
        public void TheRouletteGivesThePrizeOfTheSlotUnderTheArrowAndCreditsCannotBeSavedAgain()
        {
            OpenTrivia();
            // Three right out of four leads to the roulette rather than a plain win or loss.
            Answer(3);
            Do("call Canvas_Trivias TriviaManager.EnableRuletaPanel");
            // A spin of a known strength, so that the wheel stops away from where it started.
            GameObject.Find("Canvas_Trivias").GetComponent<TriviaManager>().SpinRoulette();
            GameObject.Find("Rueda").GetComponent<Rigidbody2D>().angularVelocity = -700;
            Do("wait 8");

            float angle = GameObject.Find("Rueda").transform.eulerAngles.z;
            // The angle is brought into 0..360 even if negative, then rounded to one of six
            // 60-degree slots. For example, -130 becomes 230, 230 / 60 = 3.83 rounds to slot 4,
            // and 350 rounds to 6, which % 6 makes slot 0.
            var slot = server.State.Roulette[Mathf.RoundToInt((angle % 360 + 360) % 360 / 60) % 6];
            Assert.NotEqual(server.State.Roulette[0], slot);
            Assert.Equal(slot.Effect == "paquete" ? "gana Paquete" : slot.Effect + " Creditos", Text("Ruleta/Cartel"));
            Assert.Equal("ruleta", Round.Status);
            // The prize was already added by the spin, so credits now differ from the starting
            // 120.
            int credits = ServerUser("ana").Credits;
            Assert.NotEqual(120, credits);

            Do("call Canvas_Trivias TriviaManager.GuardarCreditos");
            // A second save adds nothing and leaves no loading overlay behind.
            Assert.Equal(credits, ServerUser("ana").Credits);
            Assert.False(Active("Loading(Clone)"));
        }

        [Fact]
        public void AWonRoundWhoseRouletteImagesFailStillShowsTheEndPanel()
        {
            OpenTrivia();
            for (int i = 0; i < 4; i++)
            {
                // Before the last answer the server starts failing its images (500).
                if (i == 3) server.State.Uploads = null;
                Do("call Canvas_Trivias CurrentTrivia.SetOpcion " + Question(i).Correct);
            }

            // The image failures must not stop the win panel or leave the overlay on.
            Assert.Equal("Ganada", Text("FinTrivia/Ganada/Text"));
            Assert.False(Active("Loading(Clone)"));
        }

        [Fact]
        public void ALostRoundShowsTheLostPanelAndGivesNothing()
        {
            OpenTrivia();
            // Two right out of four loses the round, and the day's trivias drop from 3 to 2.
            Answer(2);

            Assert.Equal("Perdida", Text("FinTrivia/Perdida/Text"));
            // Text returns null for an object that does not exist, so the win text is absent.
            Assert.Null(Text("FinTrivia/Ganada/Text"));
            Assert.Equal("perdida", Round.Status);
            Assert.Equal(120, ServerUser("ana").Credits);
            Assert.Equal(2, ServerUser("ana").TriviasRestantes);
        }

        [Fact]
        public void WhenTheTimeRunsOutTheRoundEndsAndLaterAnswersCountForNothing()
        {
            OpenTrivia();
            // Sixty seconds with no answer runs the round's timer out.
            Do("wait 60");

            Assert.Equal("Tiempo agotado", Text("TiempoAgotado/Text"));
            Assert.Equal("00 : 00", Text("Preguntas/Tiempo"));
            Assert.Equal("agotada", Round.Status);

            // Answers after the timeout must not change the status, start a request or add
            // credits.
            Answer(4);
            Assert.Equal("agotada", Round.Status);
            Assert.False(Active("Loading(Clone)"));
            Assert.Equal(120, ServerUser("ana").Credits);
        }

        [Fact]
        public void QuittingTheDaysLastTriviaLeavesNoneToPlay()
        {
            LogIn("ana", "ana123");
            // The server's count is set after login but before the scene opens, so the Trivia
            // scene reads 1.
            ServerUser("ana").TriviasRestantes = 1;
            Do("call Canvas InterfaceActions.ClosePanelAndLoadScene Trivia", "call Canvas_Trivias TriviaManager.RequestTrivia");
            Do("call Canvas_Trivias CurrentTrivia.SetOpcion 1");

            // Quitting still uses up the trivia, so none are left and the Jugar button is hidden.
            Do("call Canvas_Trivias CurrentTrivia.QuitCurrentTrivia");
            Assert.Equal("abandonada", Round.Status);
            Assert.Equal("no tienes trivias disponibles para jugar", Text("Header/Disponibles"));
            Assert.False(Active("Jugar"));
        }
    }
}
