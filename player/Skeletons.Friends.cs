// Skeletons of the MyFriends scene (jobs 18-20): the friends carousel with its level and wins
// signs, the invitation form, and the two sticker grids (to challenge, to swap) shown once a friend
// is chosen; and the sticker grid that the trade scenes share.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>Friends shown at once in the carousel; the middle one sits at the centre.</summary>
        const int FriendSlots = 3;

        static void MyFriends(SkeletonBuilder b)
        {
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(CanvasScaler), typeof(InterfaceActions));
            BuyBar(b, canvas);

            // The panel first: its Start hides the sticker grids before theirs runs, so a grid loads
            // only once a friend is chosen and it is shown.
            var panelGo = b.Child(canvas, "FriendsPanel", typeof(FriendsPanelController));
            var panel = panelGo.GetComponent<FriendsPanelController>();
            panel.popUp = FriendsPopUp(b, panelGo);

            var selectorGo = b.Child(panelGo, "FriendsSelector", typeof(Animator), typeof(FriendsSelectorPanelController));
            var selector = selectorGo.GetComponent<FriendsSelectorPanelController>();
            panel.selectorSelectorPanel = selector;
            selector.ButtonSwap = Sign(b, selectorGo, "ButtonSwap", true);
            selector.ButtonChallenge = Sign(b, selectorGo, "ButtonChallenge", true);
            selector.findFriendsMessage = Label(b, selectorGo, "FindFriendsMessage");
            selector.challengesWonSign = Sign(b, selectorGo, "ChallengesWon");
            var levelGo = b.Child(selectorGo, "LevelSign", typeof(Image), typeof(FriendLevelSignController));
            selector.levelSign = levelGo.GetComponent<FriendLevelSignController>();
            selector.levelSign.signText = Label(b, levelGo, "Text");
            b.Sized(selector.levelSign, "friendLevelsSign", 5);

            // The carousel: friend slots side by side in the scroll's content.
            var carouselGo = b.Child(selectorGo, "Carousel", typeof(ScrollRect), typeof(HorizontalScrollSnap), typeof(FriendSelectorController));
            var scroll = carouselGo.GetComponent<ScrollRect>();
            selector.myFriendsCarousel = scroll;
            scroll.viewport = (RectTransform)b.Child(carouselGo, "Viewport").transform;
            scroll.content = (RectTransform)b.Child(scroll.viewport.gameObject, "Content").transform;
            var carousel = carouselGo.GetComponent<FriendSelectorController>();
            carousel.scrollSnapController = carouselGo.GetComponent<HorizontalScrollSnap>();
            carousel.scrollSnapController.activateSnapping = true;
            carousel.panelController = selector;
            carousel.friendsShower = new FriendController[FriendSlots];
            for (int i = 0; i < FriendSlots; i++)
            {
                var item = b.Child(scroll.content.gameObject, "Item" + i, typeof(FriendController));
                ((RectTransform)item.transform).anchoredPosition = new Vector2(200 * (i - FriendSlots / 2), 0);
                var friend = item.GetComponent<FriendController>();
                friend.friendFoto = b.Child(item, "Foto", typeof(Image)).GetComponent<Image>();
                friend.friendName = Label(b, item, "Name");
                b.Sized(friend, "emptyAvatar", 2);
                carousel.friendsShower[i] = friend;
            }

            var inviteGo = b.Child(panelGo, "InviteFriends", typeof(InviteFriendsForm));
            var invite = inviteGo.GetComponent<InviteFriendsForm>();
            panel.inviteFriends = invite;
            invite.MessageText = Label(b, inviteGo, "Message");
            invite.ActionText = Label(b, inviteGo, "Action");
            invite.mailInputField = b.Child(inviteGo, "InputMail", typeof(InputField)).GetComponent<InputField>();
            invite.SendButton = Sign(b, inviteGo, "SendButton", true);
            invite.PopUp = panel.popUp;

            // The grids of the friend's stickers, one to challenge for and one to swap for.
            panel.stickerScroll = b.Child(panelGo, "StickerScroll");
            selector.actionBanner = Label(b, panel.stickerScroll, "ActionBanner");
            selector.stickerManager = PickStickerGrid(b, panel.stickerScroll, "Desafio", 4);
            panel.stickerScrollIntercambios = b.Child(panelGo, "StickerScrollIntercambios");
            selector.actionBannerIntercambios = Label(b, panel.stickerScrollIntercambios, "ActionBanner");
            selector.stickerManagerIntercambios = PickStickerGrid(b, panel.stickerScrollIntercambios, "Intercambio", 4);

            // The friend's stickers list as FriendStickerPanelController keeps it (no containers).
            var friendStickersGo = b.Hidden(b.Child(panelGo, "FriendStickers", typeof(FriendStickerPanelController)));
            var friendStickers = friendStickersGo.GetComponent<FriendStickerPanelController>();
            panel.stickerPanelController = friendStickers;
            friendStickers.mainSign = Sign(b, friendStickersGo, "MainSign");
            friendStickers.verticalScrollSnap = b.Child(friendStickersGo, "StickerSnap", typeof(VerticalScrollSnap)).GetComponent<VerticalScrollSnap>();
            friendStickers.EmptyText = Label(b, friendStickersGo, "EmptyText");
        }

        /// <summary>The friends popup (FriendsPopUpController) with its message and two buttons, saved hidden.</summary>
        static FriendsPopUpController FriendsPopUp(SkeletonBuilder b, GameObject parent)
        {
            var go = b.Hidden(b.Child(parent, "FriendsPopUp", typeof(FriendsPopUpController)));
            var popUp = go.GetComponent<FriendsPopUpController>();
            popUp.popUpMessage = Sign(b, go, "Message");
            popUp.buttonSign1 = Sign(b, go, "Button1", true);
            popUp.buttonSign2 = Sign(b, go, "Button2", true);
            return popUp;
        }

        /// <summary>A StickerManager's grid of rows of two StickerHolders, each with the parts that
        /// StickerManager and Sticker fill (number, counts, image, border).</summary>
        static StickerManager PickStickerGrid(SkeletonBuilder b, GameObject parent, string prefix, int rows)
        {
            var go = b.Child(parent, prefix + "Stickers", typeof(StickerManager));
            var manager = go.GetComponent<StickerManager>();
            var rowsGo = b.Child(go, prefix + "Rows");
            manager.rowContainer = (RectTransform)rowsGo.transform;
            var holders = new List<GameObject>();
            for (int r = 0; r < rows; r++)
            {
                var row = b.Child(rowsGo, prefix + "Row" + r);
                for (int k = 0; k < 2; k++)
                {
                    var holder = b.Child(row, prefix + "Holder" + holders.Count, typeof(RawImage), typeof(Button), typeof(StickerHolder));
                    b.Child(holder, "StickerImage", typeof(RawImage));
                    b.Child(holder, "DownloadingIcon");
                    Label(b, holder, "StickerNumber");
                    Label(b, holder, "ComentsAmmount");
                    Label(b, holder, "LikesAmmount");
                    b.Child(holder, "LikesImage", typeof(Image));
                    holders.Add(holder);
                }
            }
            manager.stickerGos = holders.ToArray();
            return manager;
        }
    }
}
