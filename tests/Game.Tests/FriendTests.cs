/*
 * Tests the friends screen against the in-process server: the carousel's contents, the fallback
 * message when no friends list comes back, e-mail invitations, and challenge or swap proposals
 * made from a friend's options. The carousel's position is shared between visits, so
 * `OpenFriendsAtBeto` reloads the scene once if beto did not land in the centre slot. `Chosen`
 * then opens the options on that centre slot, and the proposal tests check the rows that the
 * server stores.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 18-20: the friends carousel, invitations by e-mail, challenging or swapping with a friend.
    public class FriendTests : PlayerTest
    {
        /// <summary>
        /// Slot 1 is the centre item, where beto sits after `OpenFriendsAtBeto`.
        /// </summary>
        const string Chosen = "call Carousel FriendSelectorController.ShowOptionsOnFriend 1";

        /// <summary>Opens MyFriends with beto in the middle: the carousel's cursor is shared, so each
        /// visit moves on by one friend.</summary>
        void OpenFriendsAtBeto()
        {
            Do("load MyFriends");
            // Reloads at most once, so the helper relies on one step of the shared cursor bringing
            // beto to the centre.
            if (Text("Item1/Name") != "beto") Do("load MyFriends");
        }

        [Fact]
        public void TheCarouselShowsEachFriendWithPictureLevelAndWins()
        {
            LogIn("ana", "ana123");
            OpenFriendsAtBeto();

            Assert.Equal("beto", Text("Item1/Name"));
            // carla sits in slot 0, beside the centred beto.
            Assert.Equal("carla", Text("Item0/Name"));
            Assert.Equal("Nivel 1", Text("LevelSign/Text"));
            Assert.Contains("Desafíos Ganados: </color><color=#ff6dd7>0<", Text("ChallengesWon/Text"));
            var beto = GameObject.Find("Item1").GetComponent<FriendController>();
            Assert.NotNull(beto.GetFriendObject().image);
            // The friend's loaded picture is the sprite the card shows.
            Assert.Same(beto.GetFriendObject().image, beto.friendFoto.sprite);
            // With friends present, the invite message stays hidden.
            Assert.False(Active("FindFriendsMessage"));

            // A swipe to the right centres carla, with her level, wins and stickers.
            Do("drag Item0 Item1");
            // Level and wins follow the centred friend.
            Assert.Equal("Nivel 3", Text("LevelSign/Text"));
            Assert.Contains("Desafíos Ganados: </color><color=#ff6dd7>5<", Text("ChallengesWon/Text"));
            // Slot 0 is now carla's, so the challenge list must load her stickers.
            Do("call Carousel FriendSelectorController.ShowOptionsOnFriend 0", "call FriendsSelector FriendsSelectorPanelController.ChallengeFriend");
            Assert.Equal("#10", Text("DesafioHolder0/StickerNumber")); // carla's, not beto's
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithNoFriendsOrAFailedListTheInviteMessageShows(bool listFails)
        {
            // Logged in once with friends, then again without them, or with the server's friends
            // reply failing (500: a missing list).
            LogIn("ana", "ana123");
            // A null list makes the server's friends reply fail, while an empty list is a valid
            // reply with no friends.
            ServerUser("ana").Friends = listFails ? null : new System.Collections.Generic.List<int>();
            // Logs in again so the friends list is fetched from the changed user.
            LogInAgainAs("ana", "ana123");
            Do("load MyFriends");

            Assert.Equal("MyFriends", Scene);
            Assert.Equal("Invita y\ndesafía a\ntus amigos", Text("FindFriendsMessage"));
            // The carousel is hidden in both cases.
            Assert.False(Active("Carousel"));
        }

        [Fact]
        public void AnInvitationIsSentOnceAndNotToAnExistingUser()
        {
            LogIn("ana", "ana123");
            Do("load MyFriends", "call FriendsSelector FriendsSelectorPanelController.ShowInviteFriendsPanel",
                "set InputMail nueva@example.com", "call InviteFriends InviteFriendsForm.SendInvitation");
            // The popup offers a second button to carry on.
            Assert.StartsWith("Invitación de amistad enviada.", Text("FriendsPopUp/Message/Text"));
            Assert.Equal("Continuar", Text("Button2/Text"));
            Assert.Contains("nueva@example.com", ServerUser("ana").Invited);
            // The invited count is 2 once this address is added.
            Assert.Equal(2, ServerUser("ana").AmigosInvitados);

            // "Invitar más": the same address again is already invited (one button, back to the friends).
            Do("click Button1", "set InputMail nueva@example.com", "call InviteFriends InviteFriendsForm.SendInvitation");
            // A repeated address shows a popup with a single button, and the count does not
            // change.
            Assert.False(Active("Button2"));
            Assert.Equal(2, ServerUser("ana").AmigosInvitados);
            // That single button leads back to the friends selector.
            Do("click Button1");
            Assert.True(Active("FriendsSelector"));
            Assert.False(Active("InviteFriends"));

            Do("call FriendsSelector FriendsSelectorPanelController.ShowInviteFriendsPanel",
                "set InputMail beto@example.com", "call InviteFriends InviteFriendsForm.SendInvitation");
            // An address that already belongs to a user is refused.
            Assert.Equal("El usuario ya existe en el sistema", Text("FriendsPopUp/Message/Text"));
        }

        [Fact]
        public void AChallengeAndASwapWithAFriendReachTheServer()
        {
            LogIn("ana", "ana123");
            OpenFriendsAtBeto();
            Do(Chosen, "call FriendsSelector FriendsSelectorPanelController.ChallengeFriend");
            // The second holder in beto's challenge list shows #9, which is sticker 89.
            Assert.Equal("#9", Text("DesafioHolder1/StickerNumber"));
            Do("call FriendsPanel FriendsPanelController.SetStickerID DesafioHolder1", "call FriendsPanel FriendsPanelController.StartProposal");
            Assert.Equal("Ahora debes aguardar a que responda tu amigo", Text("FriendsPopUp/Message/Text"));
            // The server holds a pending challenge from 1 to 2 for sticker 89.
            Assert.Contains(server.State.Challenges, c => c.Desafiante == 1 && c.Desafiado == 2 && c.FiguritaDesafiado == 89 && c.Status == 0);

            // The popup is closed and the centred friend's options reopened for a swap.
            Do("click Button1", Chosen, "call FriendsSelector FriendsSelectorPanelController.SwapWithFriend");
            Assert.Equal("#6", Text("IntercambioHolder0/StickerNumber"));
            Do("call FriendsPanel FriendsPanelController.SetStickerID IntercambioHolder0", "call FriendsPanel FriendsPanelController.StartProposal");
            Assert.Equal("Ahora debes aguardar a que responda tu amigo", Text("FriendsPopUp/Message/Text"));
            // The trade is stored as pending for sticker 86.
            Assert.Contains(server.State.Trades, t => t.Solicitante == 1 && t.Solicitado == 2 && t.FiguritaSolicitado == 86 && t.Status == 0);

            // The same swap again, from the list still on screen: the sticker is already in use.
            Do("click Button1", Chosen, "call FriendsSelector FriendsSelectorPanelController.SwapWithFriend",
                "call FriendsPanel FriendsPanelController.SetStickerID IntercambioHolder0", "call FriendsPanel FriendsPanelController.StartProposal");
            // The list still on screen offers sticker 86 again, and the server refuses it.
            Assert.Equal("El sticker seleccionado ya fue utilizado", Text("FriendsPopUp/Message/Text"));
            // Only the first trade for sticker 86 exists.
            Assert.Single(server.State.Trades, t => t.Solicitante == 1 && t.FiguritaSolicitado == 86);
        }

        [Fact]
        public void WhenAllTheFriendsStickersAreReservedNoListOpens()
        {
            // User 3 holds challenges to beto on stickers 86, 89 and 95, which reserves them.
            foreach (int sticker in new[] { 86, 89, 95 })
                server.State.Challenges.Add(new GameServer.Challenge { Id = 100 + sticker, Desafiante = 3, Desafiado = 2, FiguritaDesafiado = sticker, Questions = new int[0] });
            // A second challenge on 89 reserves the same sticker twice.
            server.State.Challenges.Add(new GameServer.Challenge { Id = 200, Desafiante = 3, Desafiado = 2, FiguritaDesafiado = 89, Questions = new int[0] });
            LogIn("ana", "ana123");
            OpenFriendsAtBeto();
            Do(Chosen, "call FriendsSelector FriendsSelectorPanelController.ChallengeFriend");

            // The selector stays open and the sticker list never shows.
            Assert.True(Active("FriendsSelector"));
            Assert.False(Active("StickerScroll"));
            // The reply came (412, all reserved) and took the loader down.
            Assert.False(Active("Loading(Clone)"));
            // No challenge from ana to beto was created.
            Assert.DoesNotContain(server.State.Challenges, c => c.Desafiante == 1 && c.Desafiado == 2);
        }
    }
}
