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

            // The carousel: friend slots side by side in the scroll's content ("Item" slots, which the
            // ScrollItems controllers find: the nearest one is centred, drawn on top, clearest and
            // biggest).
            var carouselGo = b.Child(selectorGo, "Carousel", typeof(ScrollRect), typeof(HorizontalScrollSnap), typeof(FriendSelectorController),
                typeof(ScrollItemsCenterController), typeof(ScrollItemsDepthController), typeof(ScrollItemsFadeController), typeof(ScrollItemsSizeController));
            carouselGo.GetComponent<ScrollItemsCenterController>().activateCenterItem = true;
            carouselGo.GetComponent<ScrollItemsDepthController>().activateDepthDistance = true;
            carouselGo.GetComponent<ScrollItemsFadeController>().activateFadeDistance = true;
            carouselGo.GetComponent<ScrollItemsFadeController>().minFadeValue = 0.5f;
            var size = carouselGo.GetComponent<ScrollItemsSizeController>();
            size.activateResizeDistance = true;
            size.minResizePorcentage = 0.8f;
            size.maxResizePorcentage = 1f;
            // Slots 200 apart: the neighbours shrink too.
            size.resizeDistanceAdjustment = -100;
            var scroll = carouselGo.GetComponent<ScrollRect>();
            scroll.vertical = false;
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

            // The friend's stickers list as FriendStickerPanelController keeps it: a column that
            // fills itself with rows of two stickers (VerticalScrollItemsAmountSetter), wraps them
            // (VerticalScrollSnap) and bounces at its ends (VerticalScrollElasticBounce). Its rows are
            // made at run time, so the panel's containers list stays empty. Nothing in the code
            // shows this panel.
            var friendStickersGo = b.Hidden(b.Child(panelGo, "FriendStickers", typeof(FriendStickerPanelController)));
            var friendStickers = friendStickersGo.GetComponent<FriendStickerPanelController>();
            panel.stickerPanelController = friendStickers;
            friendStickers.mainSign = Sign(b, friendStickersGo, "MainSign");
            var snapGo = b.Child(friendStickersGo, "StickerSnap", typeof(ScrollRect), typeof(VerticalScrollItemsAmountSetter), typeof(VerticalScrollSnap), typeof(VerticalScrollElasticBounce));
            var column = snapGo.GetComponent<ScrollRect>();
            column.horizontal = false;
            column.viewport = (RectTransform)b.Child(snapGo, "Viewport").transform;
            column.content = (RectTransform)b.Child(column.viewport.gameObject, "Content").transform;
            snapGo.GetComponent<VerticalScrollItemsAmountSetter>().itemPrefab = Resources.Load<GameObject>("FriendStickersItem");
            snapGo.GetComponent<VerticalScrollItemsAmountSetter>().maxItemsAmount = 7;
            snapGo.GetComponent<VerticalScrollElasticBounce>().activateBouncer = true;
            friendStickers.verticalScrollSnap = snapGo.GetComponent<VerticalScrollSnap>();
            friendStickers.verticalScrollSnap.activateSnapping = true;
            friendStickers.EmptyText = Label(b, friendStickersGo, "EmptyText");
        }

        /// <summary>A row of the friend's stickers list: two stickers (FriendsStickersContainer).</summary>
        static void FriendStickersItemPrefab(SkeletonBuilder b)
        {
            var go = b.Prefab("Item", typeof(FriendsStickersContainer));
            for (int i = 0; i < 2; i++) b.Child(go, "Sticker" + i, typeof(RawImage), typeof(FriendStickerController));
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

        /// <summary>A StickerManager's grid of rows of two StickerHolders.</summary>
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
                for (int k = 0; k < 2; k++) holders.Add(StickerHolderObject(b, row, prefix + "Holder" + holders.Count));
            }
            manager.stickerGos = holders.ToArray();
            return manager;
        }
    }
}
