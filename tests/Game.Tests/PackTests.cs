/*
 * Checks the buy bar's pack flow: opening a pack, exchanging credits for packs, the popups for
 * missing packs or credits, and the level and achievement changes a pack brings. Each test logs in
 * through PlayerTest, calls controller methods by command, and then compares the client's texts
 * and sprite names with the test server's user. The numbers trace ana's seeded state: three packs,
 * 120 credits, and one point added for each pack opened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs 15-17: open a pack, exchange credits for packs, levels and achievements.
    public class PackTests : PlayerTest
    {
        /// <summary>
        /// Frame sprite names indexed by a sticker's Rarity, so rarity 0 expects B_luna and rarity
        /// 3 expects B_oro.
        /// </summary>
        static readonly string[] frames = { "B_luna", "B_bronce", "B_plata", "B_oro" };

        [Fact]
        public void APackOpensWithFiveStickersTheUserNowOwns()
        {
            LogIn("ana", "ana123");
            // This sums the counts of every sticker ana holds, duplicates included, so after one
            // pack the total must grow by exactly five.
            int held = ServerUser("ana").Stickers.Values.Sum(o => o.Count);

            Do("call BuyBar BuyBarController.OpenStickerPackage", "drag StickerPackClosed BuyBar/Packs");

            // One pack is spent, so the counter and the server both drop from three to two.
            Assert.Equal("2", Text("BuyBar/Packs"));
            Assert.Equal(2, ServerUser("ana").Packs);
            Assert.Equal(held + 5, ServerUser("ana").Stickers.Values.Sum(o => o.Count));
            for (int i = 1; i <= 5; i++)
            {
                // The number label reads "#n"; stripping the hash gives the Number used to find
                // the sticker on the server.
                int number = int.Parse(Text("Sticker" + i + "/Number").TrimStart('#'));
                var sticker = server.State.Stickers.First(s => s.Number == number);
                Assert.True(server.State.Held(ServerUser("ana"), sticker.Id) > 0);
                Assert.Equal(frames[sticker.Rarity], GameObject.Find("Sticker" + i).GetComponent<Image>().sprite.name);
            }
            Assert.True(Active("OpenAnotherButton"));
            // Opening one pack adds one point, so ana reaches 61; the next test reaches 62 after
            // two packs.
            Assert.Contains(">61<", Text("LevelProgress/Points"));

            Do("call StickerPackageAperture OpenStickerPackController.JumpToMyStickerScene");
            Assert.Equal("My Stickers", Scene);
        }

        [Fact]
        public void APackOpensFromTheBuyBarOfOtherScenesAndMenuShowsItsPoints()
        {
            LogIn("ana", "ana123");
            foreach (var scene in new[] { "My Stickers", "MyFriends" })
            {
                Do("load " + scene, "call BuyBar BuyBarController.OpenStickerPackage", "drag StickerPackClosed BuyBar/Packs");
                // Each scene's buy bar opens the same pack view, showing five numbers that each
                // start with "#".
                Assert.All(Enumerable.Range(1, 5), i => Assert.StartsWith("#", Text("StickerPackOpen/Sticker" + i + "/Number")));
            }
            // Two packs opened across the two scenes leave one of ana's three.
            Assert.Equal(1, ServerUser("ana").Packs);
            Do("load Menu");
            Assert.Contains(">62<", Text("LevelProgress/Points"));
        }

        [Fact]
        public void WithNoPacksThePopUpOffersTheShop()
        {
            LogIn("carla", "carla123");

            Do("call BuyBar BuyBarController.OpenStickerPackage");
            Assert.Equal("No tienes mas paquetes\ncanjea tus creditos por mas.", Text("BarPopUp/Message/Text"));
            Do("click BarPopUp/MainButton");

            Assert.False(Active("BarPopUp"));
            Assert.False(Active("StickerPackageAperture"));
            Assert.True(Active("StickerPackMenu"));
        }

        [Fact]
        public void CreditsBuyPacksAndContinuingOpensOne()
        {
            LogIn("ana", "ana123");

            // The slider picks three packs; at 15 credits each that makes 45.
            Do("call BuyBar BuyBarController.OpenPackagesShop", "set Slider 3");
            Assert.Equal("45 Créditos", Text("TotalCredits/Text"));
            Do("call StickerPackMenu PacksMenuController.BuyStickersPackSelected");

            Assert.Equal("¡Canje Exitoso!", Text("BarPopUp/Message/Text"));
            // Three packs bought on top of ana's three give 6, and 120 − 45 leaves 75 credits, on
            // the client and on the server alike.
            Assert.Equal("6", Text("BuyBar/Packs"));
            Assert.Equal("75", Text("BuyBar/Credits"));
            Assert.Equal(6, ServerUser("ana").Packs);
            Assert.Equal(75, ServerUser("ana").Credits);

            Do("click BarPopUp/MainButton");
            // Continuing from the success popup opens one of the six packs right away, leaving 5.
            Assert.Equal("5", Text("BuyBar/Packs"));
            Assert.True(Active("StickerPackageAperture"));
            Assert.False(Active("StickerPackMenu"));
        }

        [Fact]
        public void TooFewCreditsShowTheirMessages()
        {
            ServerUser("beto").Credits = 15;
            LogIn("beto", "beto123");
            Do("call BuyBar BuyBarController.OpenPackagesShop");
            Assert.Equal("15 Créditos", Text("TotalCredits/Text"));

            // Spent elsewhere: the server refuses the exchange.
            ServerUser("beto").Credits = 10;
            // The shop showed 15 credits, but the server now holds only 10, so it refuses the
            // exchange and beto keeps his single pack.
            Do("call StickerPackMenu PacksMenuController.BuyStickersPackSelected");
            Assert.Equal("No tienes suficientes creditos", Text("BarPopUp/Message/Text"));
            Assert.Equal(1, ServerUser("beto").Packs);

            // Once the menu has read the new credits, it offers to buy credits instead.
            Do("click BarPopUp/MainButton", "call BuyBar BuyBarController.CloseShopHeader", "wait 61", "call BuyBar BuyBarController.OpenPackagesShop");
            Assert.True(Active("NotEnoughCredits"));
            Assert.False(Active("ExchangeButton"));
            Assert.Equal("Comprar Créditos", Text("BuyCreditsButton/Text"));
        }

        [Fact]
        public void APackThatReachesTheNextLevelShowsItAndTheAchievement()
        {
            // At 149 points ana is one below level 3, so a single pack crosses into it.
            ServerUser("ana").Points = 149;
            LogIn("ana", "ana123");
            Assert.Equal("Nivel 2", Text("LevelProgress/Level"));

            Do("call BuyBar BuyBarController.OpenStickerPackage");

            Assert.Equal("Nivel 3", Text("LevelProgress/Level"));
            // The label keeps its colour tags and pairs the new 150 points with the 299 shown for
            // level 3.
            Assert.Equal("<color=#7a1453>150</color> <color=#b99a06>/ 299</color>", Text("LevelProgress/Points"));
            Assert.Equal("rankColor2", GameObject.Find("Badge").GetComponent<Image>().sprite.name);
            var packs = ProgressDataManager.GetUserAchievement(ProgressDataManager.AchievementsType.OPEN_PACKAGES);
            // With this pack the open-packages count reaches 7, and the entry is flagged as
            // changed.
            Assert.Equal(7, packs.value);
            Assert.True(packs.changed);
            // The changed entry keeps the goals loaded at log-in.
            Assert.Equal(new[] { 5, 20, 50 }, packs.achievementsObjectives);
            Assert.Equal(new[] { 5, 20, 50 }, ProgressDataManager.GetUserAchievement(ProgressDataManager.AchievementsType.TRIVIAS_WON).achievementsObjectives);

            // Closing the whole menu also hides the aperture panel.
            Do("call StickerPackageAperture OpenStickerPackController.CloseTheWholeMenu");
            Assert.False(Active("StickerPackageAperture"));
        }
    }
}
