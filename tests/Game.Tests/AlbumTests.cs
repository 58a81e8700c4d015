/*
 * Drives the album screens through PlayerTest's command strings and checks both what the screens
 * show and what the server holds. Each test logs in as ana and reaches the album through the
 * Menu's CheckAlbum call, the My Stickers scene, or by loading Album directly. It then issues
 * calls and drags, and asserts on the text of named objects and on the server user's stickers,
 * favourites and points. Several tests change the server's data between steps, acting as another
 * phone, so the client's next request meets data it did not load. Two tests route Debug output
 * into a StringWriter to check what was logged.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 9-12: open the album from the Menu, the sections carousel, open a section, paste a sticker.
    public class AlbumTests : PlayerTest
    {
        /// <summary>
        /// Logs in with ana's credentials and has the Canvas's MenuCurrent run CheckAlbum for "Mi
        /// Album". The output is returned so a test can look for the scene change in it.
        /// </summary>
        string OpenAlbum()
        {
            LogIn("ana", "ana123");
            return Do("call Canvas MenuCurrent.CheckAlbum Mi Album");
        }

        [Fact]
        public void TheMenuOpensTheAlbumWithItsSectionsAndTheCarouselPicksTheCentredOne()
        {
            var output = OpenAlbum();

            // Do's output is expected to record scene changes as "From -> To", so this shows
            // CheckAlbum left Menu for Album.
            Assert.Contains("scene Menu -> Album", output);
            Assert.Equal("Mi Album", Text("Canvas/AlbumName"));
            Assert.Contains("SeccionButton(Clone)/Name: \"Personajes\"", output);
            Assert.Contains("SeccionButton(Clone)/Percentage'': \"0%\"", output);
            // The album's counters by category: ana holds 6 stickers of Personajes, 2 of Episodios.
            Assert.Equal("6", Text("stickersPersonajesText"));
            Assert.Equal("2", Text("stickersEpisodiosText"));

            var carousel = GameObject.Find("Carousel").GetComponent<ButtonsMenuController>();
            Assert.Equal(0, carousel.current);
            // A swipe to the right brings the last section round to the centre.
            Do("drag SeccionButton(Clone) BuyBar/Packs");
            // Index 2 being the last section means the album has three sections, so a right swipe
            // from 0 wraps to 2.
            Assert.Equal(2, carousel.current);
            // With precision 0 both sides are rounded to whole numbers first: 549.6 would pass,
            // 549.4 would fail.
            Assert.Equal(550f, GameObject.Find("Panel").GetComponent<RectTransform>().anchoredPosition.x, 0);
        }

        [Fact]
        public void ASectionShowsItsStickersAndProgressAndItsSlotsKeepTheServersData()
        {
            OpenAlbum();
            Do("call SeccionButton(Clone) SeccionButtonInfo.Press");

            Assert.Equal("Personajes", Text("Canvas/AlbumName"));
            Assert.Equal("#1", Text("Sticker0/StickerNumber"));
            Assert.Equal("#12", Text("Sticker11/StickerNumber"));
            Assert.Equal("12", Text("CurrentSection/TotalStickers"));
            Assert.Equal("4", Text("CurrentSection/UserStickers"));
            // 4 of 12 is 33.3%, shown as 33%.
            Assert.Equal("33%", Text("CurrentSection/CompletedPercentage"));
            Assert.True(GameObject.Find("Sticker0").GetComponent<StickerHolder>().pasted);
            Assert.False(GameObject.Find("Sticker4").GetComponent<StickerHolder>().pasted);

            // Sticker #1 is one of ana's favourites (fetchFiguritaData): the like button takes it back.
            Do("call Canvas StickerManager.ViewSticker Sticker0", "call StickerView StickerViewManager.LikeSticker");
            // In this data a sticker's id is 80 plus its number, so #1 is 81. The same holds for
            // #8 as 88 and #19 as 99 below.
            Assert.DoesNotContain(81, ServerUser("ana").Favorites);
        }

        [Fact]
        public void FromMyStickersASectionOpensInTheAlbumWithItsStickersToPasteFirst()
        {
            LogIn("ana", "ana123");
            Do("load My Stickers");
            // Before the tap the bar is in ascending order, with #14 third.
            Assert.Equal("#14", Text("Pegar2/StickerNumber"));

            var output = Do("call StickersParaPegar StickerParaPegarManager.SendAlbumInfo Pegar2");

            Assert.Contains("scene My Stickers -> Album", output);
            Assert.Equal("Episodios", Text("Canvas/AlbumName"));
            Assert.Equal("#13", Text("Sticker0/StickerNumber"));
            // Section 2 starts at #13, and its own sticker #14 moves to the front; the rest keep
            // ascending order (#5, #8, #19).
            Assert.Equal("#14", Text("Pegar0/StickerNumber"));
            Assert.Equal("#5", Text("Pegar1/StickerNumber"));
            Assert.Equal("#8", Text("Pegar2/StickerNumber"));
            Assert.Equal("#19", Text("Pegar3/StickerNumber"));
        }

        [Fact]
        public void DraggingAStickerOntoItsSlotPastesItAndTheProgressGoesUp()
        {
            OpenAlbum();
            Do("call SeccionButton(Clone) SeccionButtonInfo.Press");
            Assert.Equal("#8", Text("Pegar1/StickerNumber"));
            // Sticker0 is #1, so slot index 7 is #8's slot in this section.
            Assert.Equal("#8", Text("Sticker7/StickerNumber"));

            Do("drag Pegar1 Sticker7");

            var ana = ServerUser("ana");
            Assert.True(ana.Stickers[88].Pasted);
            // 5 of 12 is 41.67%, yet 41% is expected, so the shown percentage is cut down, not
            // rounded.
            Assert.Equal("41%", Text("CurrentSection/CompletedPercentage"));
            Assert.Equal("5", Text("CurrentSection/UserStickers"));
            // With #8 pasted it leaves the bar, and the next sticker, #14, moves up into Pegar1.
            Assert.Equal("#14", Text("Pegar1/StickerNumber"));
            Assert.Equal(ana.Points, ProgressDataManager.GetUserTotalPoints());
            // The slot's data comes back from the server: one copy of #8 left.
            Assert.Equal(1, GameObject.Find("Sticker7").GetComponent<StickerHolder>().GetNewHolderStickerData().count);

            // Reloading the scene shows the paste came from the server, not only from the open
            // screen.
            Do("load Album", "call SeccionButton(Clone) SeccionButtonInfo.Press");
            Assert.True(GameObject.Find("Sticker7").GetComponent<StickerHolder>().pasted);
        }

        [Fact]
        public void AnotherSectionOpensWithItsStickersAndAStickerDroppedOnAPastedSlotGoesBackToTheBar()
        {
            OpenAlbum();
            Do("call SeccionButton(Clone) SeccionButtonInfo.Press");
            Assert.Equal("#19", Text("Pegar3/StickerNumber"));

            // #19 is pasted from another phone: Escenarios shows it pasted while the bar still offers it.
            ServerUser("ana").Stickers[99].Pasted = true;
            Do("call Canvas AlbumUI.GetPages 3");
            Assert.Equal("Escenarios", Text("Canvas/AlbumName"));
            Assert.Equal("#19", Text("Sticker0/StickerNumber"));
            var sticker = GameObject.Find("Pegar3").GetComponent<RectTransform>();
            var place = sticker.anchoredPosition;
            Do("drag Pegar3 Sticker0");
            // The drop on a slot already pasted is refused: the sticker ends where it started.
            Assert.Equal(place, sticker.anchoredPosition);
        }

        [Fact]
        public void APasteRefusedForAStickerPastedElsewhereReloadsTheBarWithWhatCameMeanwhile()
        {
            OpenAlbum();
            Do("call SeccionButton(Clone) SeccionButtonInfo.Press");
            var log = new StringWriter();
            // Captures what Debug writes during the refused drag, for the check below.
            Debug.Writer = log;
            // From another phone: #8 pasted and a pack with #6, #9 and #10.
            var ana = ServerUser("ana");
            ana.Stickers[88].Pasted = true;
            // Adds one copy each of #6, #9 and #10 on the server.
            foreach (int id in new[] { 86, 89, 90 }) ana.Own(id).Count++;

            Do("drag Pegar1 Sticker7");

            Assert.False(Active("Loading(Clone)"));
            Assert.False(Active("ErrorMsj(Clone)"));
            Assert.DoesNotContain("Exception", log.ToString());
            Assert.Equal("#6", Text("Pegar1/StickerNumber"));
            // The reloaded bar gains three stickers and loses #8, so #19 shifts two places, from
            // Pegar3 to Pegar5. The new #6 takes Pegar1, where #8 was.
            Assert.Equal("#19", Text("Pegar5/StickerNumber"));
        }

        [Fact]
        public void TheBarHoldsEachStickerToPasteOnceAndATapWhoseSectionFailsLeavesNoLoader()
        {
            LogIn("ana", "ana123");
            var log = new StringWriter();
            Debug.Writer = log;
            Do("load My Stickers");
            Assert.Equal("#19", Text("Pegar3/StickerNumber"));

            // #19 is the highest id to paste and its section is the one opened.
            Do("call StickersParaPegar StickerParaPegarManager.SendAlbumInfo Pegar3");
            Assert.Equal("Escenarios", Text("Canvas/AlbumName"));
            Assert.Equal("#19", Text("Pegar0/StickerNumber"));
            Assert.DoesNotContain("[Error]", log.ToString());

            // With #19 in front, Pegar1 holds #5 of Personajes, section 1, which the server no
            // longer has.
            server.State.Sections.RemoveAll(x => x.Id == 1);
            Do("call StickersParaPegar StickerParaPegarManager.SendAlbumInfo Pegar1");
            // The failed request leaves the open section in place and no loader behind.
            Assert.Equal("Escenarios", Text("Canvas/AlbumName"));
            Assert.False(Active("Loading(Clone)"));
        }

        [Theory]
        [InlineData(1, "Pegar0", "Sticker4", 85, "Lo siento, ese sticker esta siendo desafiado")]
        [InlineData(2, "Pegar0", "Sticker1", 94, "Lo siento, ese sticker esta siendo intercambiado")]
        public void ALockedStickerShowsItsMessageAtEachTryAndStaysUnpasted(int section, string from, string slot, int sticker, string message)
        {
            LogIn("ana", "ana123");
            // Called before the scene loads, so Album opens on the section of the row's sticker.
            // Section 1's slot 4 is #5 (id 85); section 2 starts at #13, so slot 1 is #14 (id 94).
            AlbumUI.FindMatchingSeccion(1, section);
            Do("load Album");

            // The refusal reloads the bar, so a second try is refused again.
            Do("drag " + from + " " + slot, "drag " + from + " " + slot);

            Assert.Equal(message, Text("ErrorMsj(Clone)/Message"));
            // Message and Message' must both carry the text, as the test asks it at each try.
            Assert.Equal(message, Text("ErrorMsj(Clone)/Message'"));
            Assert.False(ServerUser("ana").Stickers[sticker].Pasted);
        }
    }
}
