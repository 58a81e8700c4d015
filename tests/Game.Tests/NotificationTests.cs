/*
 * Drives the client through PlayerTest's command session against the test server to check
 * notification texts, the Menu badge count and how a push is handled. Each test seeds server state
 * first: a trade, a challenge winner or a Notify call. It then reads the rendered Notification_0
 * text or the NotificationManager cache.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 32-33: the notifications list, the Menu badge, and a push.
    public class NotificationTests : PlayerTest
    {
        [Fact]
        public void ATradeProposedByAnotherUserShowsAsANotificationWhoseButtonOpensTheTrade()
        {
            LogIn("beto", "beto123");
            // beto sends ana a trade for the sticker with id 88; the wait lets the request finish
            // before beto is logged out.
            Intercambios.EnviarIntercambio(ServerUser("ana").Id.ToString(), "88");
            Do("wait 1");
            LogInAgainAs("ana", "ana123");
            // ana's badge reads 3 at log-in in the push test below, so this trade brings it to 4.
            Assert.Equal("4", Text("NotificationCounter/Text"));

            Do("call NotificationButton NotificationButtonController.GoToNotifications", "wait 1");
            Assert.Equal("Notifications", Scene);
            Assert.Equal("beto te ha propuesto hacer un intercambio por el sticker " + server.State.StickerById(88).Number + ".",
                Text("Notification_0/Text"));

            // Following the action button opens the trade scene and also leaves none of ana's
            // notifications unread on the server, which the next assert checks; the Menu badge
            // then hides.
            Do("click Notification_0/ActionButton", "wait 1");
            Assert.Equal("Intercambios", Scene);
            Assert.DoesNotContain(server.State.Notifications, n => n.User == ServerUser("ana").Id && !n.Read);
            Do("load Menu");
            Assert.False(Active("NotificationCounter"));
        }

        [Fact]
        public void ALostChallengeNamesTheStickerThatWasLost()
        {
            server.State.Challenges.First(c => c.Id == 2).Ganador = ServerUser("ana").Id;
            // The last argument is the challenge id, matching the Id changed on the line above;
            // the text names that challenge's winner and its sticker.
            server.State.Notify(ServerUser("carla"), "notifications.desafioPerdido", "notifications.desafios", 2);
            LogIn("carla", "carla123");

            Do("call NotificationButton NotificationButtonController.GoToNotifications", "wait 1");

            Assert.Equal("Perdiste el desafío con ana por el sticker 16.", Text("Notification_0/Text"));
        }

        [Fact]
        public void AChallengeNotAnsweredInTimeNamesTheStickerByItsNumberOnBothSides()
        {
            // beto challenged ana for sticker 8 (id 88); she did not answer in time, so he won it.
            server.State.Challenges.First(c => c.Id == 1).Ganador = ServerUser("beto").Id;
            server.State.Notify(ServerUser("ana"), "notifications.desafioVencidoNoRespondisteElDesafioEnTiempo", "notifications.desafios", 1);
            server.State.Notify(ServerUser("beto"), "notifications.desafioVencidoDesafiadoNoRespondioEnTiempo", "notifications.desafios", 1);
            LogIn("ana", "ana123");

            Do("call NotificationButton NotificationButtonController.GoToNotifications", "wait 1");
            Assert.Equal("¡beto te ganó el sticker 8 porque no respondiste el desafío a tiempo!", Text("Notification_0/Text"));

            // In the Notifications scene the log-out is called on the Managger object rather than
            // the default Canvas holder.
            LogInAgainAs("beto", "beto123", "Managger");
            Do("call NotificationButton NotificationButtonController.GoToNotifications", "wait 1");
            Assert.Equal("¡ana no respondió a tiempo, ¡ganaste el sticker 8!", Text("Notification_0/Text"));
        }

        [Fact]
        public void APushRefreshesTheBadgeShowsItsMessageAndKeepsTheCachedNotifications()
        {
            LogIn("ana", "ana123");
            Assert.Equal("3", Text("NotificationCounter/Text"));
            // This is added on the server only; the client shows it once the push below makes it
            // refresh.
            server.State.Notify(ServerUser("ana"), "notifications.freeCreditsForTime", "notifications");

            Do("push Creditos | Ya tienes creditos gratis | tipo=creditos");

            Assert.Equal("4", Text("NotificationCounter/Text"));
            Assert.Equal("Ya tienes creditos gratis", Text("NotificationSign/Text"));
            // The cache holds six entries, counted from 1 with the newest first: the new
            // notification sits at 1 and the first log-in welcome stays last at 6.
            Assert.Equal(6, NotificationManager.NotificationsAmount());
            Assert.Equal("notifications.freeCreditsForTime", NotificationManager.GetNotification(1).tipo);
            Assert.Equal("notifications.fuisteDesafiado", NotificationManager.GetNotification(2).tipo);
            Assert.Equal("firstLogin.welcome", NotificationManager.GetNotification(6).tipo);
        }
    }
}
