/*
 * Checks My Stickers for test users with known collections: the counters, the category lists that
 * StickerManager loads from the server, the grid's drag scrolling, and the single-sticker view.
 * Likes and comments made in that view must still be on the server after another login. Grid cards
 * are named Sticker0, Sticker1 and so on by slot, so assertions read a category's order by
 * position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 13-14: My Stickers by category with its counters, and the sticker view.
    public class StickerTests : PlayerTest
    {
        [Fact]
        public void MyStickersShowsTheCountersAndEachCategoryFromTheServer()
        {
            LogIn("ana", "ana123");
            Do("load My Stickers");

            // This user has 5 pasted, 15 missing and 1 repeated sticker.
            Assert.Equal("5", Text("Counters/Pegadas"));
            Assert.Equal("15", Text("Counters/Faltantes"));
            Assert.Equal("1", Text("Counters/Repetidas"));
            Assert.Equal("Mis Stickers", Text("Canvas/CategoryTitle"));
            Assert.Equal("#19", Text("Sticker8/StickerNumber"));

            Do("call Canvas StickerManager.FilterMenuClick");
            Assert.True(Active("FilterContainer"));
            // Choosing a category also closes the filter panel.
            Do("call Canvas StickerManager.GetFiguritasByCategory pegadas");
            Assert.False(Active("FilterContainer"));
            Assert.Equal("Stickers Pegados", Text("Canvas/CategoryTitle"));
            // The five pasted stickers fill Sticker0 to Sticker4, and slot Sticker5 is hidden.
            Assert.Equal("#13", Text("Sticker4/StickerNumber"));
            Assert.False(Active("Sticker5"));

            Do("call Canvas StickerManager.GetFiguritasByCategory repetidas");
            // The single repeated sticker takes slot 0, and the next slot is hidden.
            Assert.Equal("#8", Text("Sticker0/StickerNumber"));
            Assert.False(Active("Sticker1"));
        }

        [Fact]
        public void AnEmptyCategoryShowsItsMessage()
        {
            LogIn("carla", "carla123");
            Do("load My Stickers", "call Canvas StickerManager.GetFiguritasByCategory favoritas");

            // With no favourites, the server's refusal shows as a message instead of an empty
            // grid.
            Assert.Equal("Lo siento, el usuario no tiene las figuritas necesarias", Text("ErrorMsj(Clone)/Message"));
        }

        [Fact]
        public void ADragScrollsTheGridToTheStickersPastItsRows()
        {
            LogIn("ana", "ana123");
            Do("load My Stickers", "call Canvas StickerManager.GetFiguritasByCategory faltantes");
            // The grid holds fewer cards than the 15 missing stickers, so the later ones come into
            // view only by scrolling.
            Assert.Equal("#23", Text("Sticker13/StickerNumber"));

            // The top row goes to the bottom with the 15th missing sticker; nothing follows it.
            Do("drag Sticker12 Sticker0");
            // Sticker0 was on the top row and is reused at the bottom for the last missing
            // sticker.
            Assert.Equal("#24", Text("Sticker0/StickerNumber"));
            Assert.Equal("#9", Text("Sticker2/StickerNumber"));
        }

        [Fact]
        public void TheStickerViewLikesAndCommentsAndBothAreThereAfterTheNextLogIn()
        {
            LogIn("ana", "ana123");
            // Sticker1 holds the printed number #2.
            Do("load My Stickers", "call Canvas StickerManager.ViewSticker Sticker1");
            Assert.Equal("#2", Text("StickerFrame/ViewNumber"));
            Assert.Equal("0", Text("LikesCount/Text"));

            Do("call StickerView StickerViewManager.LikeSticker", "call StickerView StickerViewManager.ViewComments",
                "set CommentInput Que puto sticker", "call StickerView StickerViewManager.SendComment",
                "call StickerView StickerViewManager.CloseSticker");
            // Favorites holds the sticker's server id.
            Assert.Contains(82, ServerUser("ana").Favorites);
            // The server stores the comment exactly as typed.
            Assert.Equal("Que puto sticker", server.State.Comments.Single(c => c.Sticker == 82).Message);
            // CloseSticker hides the view by scaling its container to zero rather than
            // deactivating it.
            Assert.Equal(Vector3.zero, GameObject.Find("StickerContainer").transform.localScale);

            LogInAgainAs("ana", "ana123", "Managger");
            Do("load My Stickers", "call Canvas StickerManager.ViewSticker Sticker1");
            Assert.Equal("1", Text("LikesCount/Text"));
            Assert.Equal("1", Text("CommentsCount/Text"));
            Do("call StickerView StickerViewManager.ViewComments");
            // After the next login the comment is shown lowercased and with a word masked, unlike
            // the stored message.
            Assert.Contains("que XXXXX sticker", Text("CommentsContainer/Comments"));
        }
    }
}
