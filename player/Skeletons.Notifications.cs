// Skeletons of the notifications pieces (jobs 32-33): the Menu's badge, the Notifications scene
// and its card prefab.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The Menu's notifications badge (under the Canvas, whose InterfaceActions it uses).</summary>
        static void MenuNotifications(SkeletonBuilder b, GameObject canvas)
        {
            // The badge object carries an Animator and a Button besides its controller, and its
            // two signs below are children of that same object.
            var go = b.Child(canvas, "NotificationButton", typeof(Animator), typeof(Button), typeof(NotificationButtonController));
            var badge = go.GetComponent<NotificationButtonController>();
            badge.notificationTextShower = Sign(b, go, "NotificationSign");
            badge.notificationCounterSign = Sign(b, go, "NotificationCounter");
            badge.secsBeforeShowNextMessage = 2f;
        }

        /// <summary>
        /// Builds the Notifications scene: a scroll view whose ScrollViewController makes cards
        /// from the NotificationCard resource, with objectsAmountLimit set to 8, plus a loading
        /// object on the canvas.
        /// </summary>
        static void Notifications(SkeletonBuilder b)
        {
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions));

            var scrollGo = b.Child(canvas, "Notifications ScrollView", typeof(ScrollRect), typeof(ScrollViewController));
            var scroll = scrollGo.GetComponent<ScrollViewController>();
            // The resource name is the one NotificationCardPrefab gives its prefab.
            scroll.prefabObject = Resources.Load<GameObject>("NotificationCard");
            scroll.objectsAmountLimit = 8;
            scroll.scrollContainer = b.Child(scrollGo, "Content").GetComponent<RectTransform>();
            // The ScrollRect drags the same Content that the controller fills, so its rows move
            // with the drag.
            scrollGo.GetComponent<ScrollRect>().content = scroll.scrollContainer;
            // The rows are recycled once they pass these boundaries, above and below the view.
            scroll.upperBoundary = b.Child(scrollGo, "UpperBoundary").GetComponent<RectTransform>();
            // The two boundaries sit 2000 apart, at +1000 and -1000 from the scroll object's
            // centre.
            scroll.upperBoundary.localPosition = new Vector3(0, 1000);
            scroll.lowerBoundary = b.Child(scrollGo, "LowerBoundary").GetComponent<RectTransform>();
            scroll.lowerBoundary.localPosition = new Vector3(0, -1000);
            // The loading object hangs from the canvas, not from the scroll view, and is left
            // shown.
            scroll.loadingScreen = b.Child(canvas, "LoadingNotifications");
        }

        /// <summary>A notification card: NotificationController with its texts, icons and button.</summary>
        static void NotificationCardPrefab(SkeletonBuilder b)
        {
            var go = b.Prefab("NotificationCard", typeof(Image), typeof(NotificationController));
            // Each card is 900 wide and 200 high.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 200);
            var card = go.GetComponent<NotificationController>();
            // b.Sized gives the card's backgroundImages and notificationImages fields 2 and 8
            // entries.
            b.Sized(card, "backgroundImages", 2);
            b.Sized(card, "notificationImages", 8);
            // The background is the Image on the card's root object.
            card.notificationBackGround = go.GetComponent<Image>();
            card.ActionButton = b.Child(go, "ActionButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            card.ActionButtonText = Label(b, card.ActionButton.gameObject, "Text");
            card.notificationText = Label(b, go, "Text");
            card.notificationDateTime = Label(b, go, "Date");
            // Unlike the scene's loading object, the card's Loading child is saved hidden.
            card.loadingNotif = b.Hidden(b.Child(go, "Loading"));
        }
    }
}
