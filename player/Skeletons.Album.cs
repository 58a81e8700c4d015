// Skeletons of the Album and My Stickers scenes (jobs 9-14): the sections carousel, the grid of
// sticker holders whose rows recycle as it scrolls, the bar of stickers to paste, the sticker view,
// and the prefabs they instantiate.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>StickerManager's holders: two a row, rows 140 apart (100 high, offset 40).</summary>
        const int GridRows = 7, PasteHolders = 6;

        /// <summary>
        /// The Album scene's canvas: the grid shared with My Stickers, the sections carousel, the
        /// open section's counts, and a paste bar that starts hidden.
        /// </summary>
        static void AlbumScene(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas), typeof(StickerManager), typeof(AlbumUI));
            var manager = StickerGrid(b, canvas);
            var ui = canvas.GetComponent<AlbumUI>();
            ui.albumName = Label(b, canvas, "AlbumName");
            ui.albumBackground = b.Child(canvas, "AlbumBackground", typeof(RawImage)).GetComponent<RawImage>();

            // The carousel of sections, centred on "Center"; the section buttons go under "Panel",
            // which a drag moves sideways.
            var carousel = b.Child(canvas, "Carousel", typeof(ScrollRect), typeof(AlbumScrollSnap), typeof(ButtonsMenuController));
            // "Center" is the scroll view's viewport and also the point both the snap and the menu
            // centre on.
            var center = (RectTransform)b.Child(carousel, "Center").transform;
            ui.scrollSnap = carousel.GetComponent<AlbumScrollSnap>();
            ui.scrollSnap.panel = (RectTransform)b.Child(carousel, "Panel").transform;
            ui.scrollSnap.center = center;
            ui.scrollSnap.force = 10f;
            // A drag moves the panel of section buttons, and only sideways.
            carousel.GetComponent<ScrollRect>().content = ui.scrollSnap.panel;
            carousel.GetComponent<ScrollRect>().viewport = center;
            carousel.GetComponent<ScrollRect>().vertical = false;
            ui.btnMenCtrl = carousel.GetComponent<ButtonsMenuController>();
            ui.btnMenCtrl.center = center;
            ui.btnMenCtrl.lockedAlbumIcon = b.Child(carousel, "LockedAlbum", typeof(Image)).GetComponent<Image>();
            ui.btnMenCtrl.selectedTitle = Label(b, carousel, "SelectedTitle");
            ui.btnMenCtrl.lerpSpeed = 5f;
            // These names must match the prefabs SeccionButtonPrefab and SeccionBulletPrefab
            // register.
            ui.Prefab = (GameObject)Resources.Load("SeccionButton");
            ui.bulletPrefab = (GameObject)Resources.Load("SeccionBullet");
            b.Child(carousel, "CenterLine");

            // The open section: its button, counts and progress.
            var current = b.Child(canvas, "CurrentSection");
            ui.currentSectionGO = SectionButton(b, current, "CurrentSectionButton");
            ui.currAlbumTotalStickers = Label(b, current, "TotalStickers");
            ui.currAlbumStickers = Label(b, current, "UserStickers");
            ui.currAlbumMissingStickers = Label(b, current, "MissingStickers");
            ui.progressImg = b.Child(current, "Progress", typeof(Image)).GetComponent<Image>();
            ui.completedPercentagetext = Label(b, current, "CompletedPercentage");
            ui.levelBarGO = b.Child(canvas, "LevelBar");
            // The bar shows once a section is open (SetBackgroundImg).
            ui.stickersParaPegarGO = b.Hidden(PasteBar(b, canvas, manager).gameObject);

            StickerView(b, canvas);
            BuyBar(b, canvas);
        }

        /// <summary>
        /// Unlike in the Album, the paste bar here is visible from the start.
        /// </summary>
        static void MyStickersScene(SkeletonBuilder b)
        {
            var canvas = b.Root("Canvas", typeof(Canvas), typeof(StickerManager));
            var manager = StickerGrid(b, canvas);
            var counters = b.Child(canvas, "Counters");
            manager.stickersPegadosText = Label(b, counters, "Pegadas");
            manager.stickersFaltantesText = Label(b, counters, "Faltantes");
            manager.stickersRepetidosText = Label(b, counters, "Repetidas");
            manager.filterMenu = b.Child(canvas, "FilterMenu");
            // The filter list starts hidden under its menu.
            manager.filterContainer = b.Hidden(b.Child(manager.filterMenu, "FilterContainer"));
            PasteBar(b, canvas, manager);
            StickerView(b, canvas);
            BuyBar(b, canvas);
        }

        /// <summary>StickerManager's grid: rows of two holders in "Rows" under the scroll view, the
        /// limits where a row is recycled to the other end.</summary>
        static StickerManager StickerGrid(SkeletonBuilder b, GameObject canvas)
        {
            var manager = canvas.GetComponent<StickerManager>();
            var view = b.Child(canvas, "StickersView", typeof(ScrollRect));
            // Both fields hold the same ScrollRect.
            manager.scrollrect = manager.scrollR = view.GetComponent<ScrollRect>();
            manager.stickersBar = (RectTransform)view.transform;
            manager.rowContainer = (RectTransform)b.Child(view, "Rows").transform;
            // The grid scrolls up and down: a drag moves its rows.
            manager.scrollrect.content = manager.rowContainer;
            manager.scrollrect.horizontal = false;
            manager.CategoryTitleText = Label(b, canvas, "CategoryTitle");
            manager.topLimit = b.Child(view, "TopLimit");
            // Rows sit at y = -50 - 140r, from -50 down to -890 for seven rows. The top limit is
            // at 150, and the bottom one at -50 - 140*7 = -1030, one row pitch below the last row.
            manager.topLimit.transform.localPosition = new Vector3(0, 150);
            manager.BottomLimit = b.Child(view, "BottomLimit");
            manager.BottomLimit.transform.localPosition = new Vector3(0, -50 - 140 * GridRows);
            // Holder index is r * 2 + i, so the right holder of row 3 is 7.
            manager.stickerGos = new GameObject[GridRows * 2];
            for (int r = 0; r < GridRows; r++)
            {
                var row = b.Child(manager.rowContainer.gameObject, "Row" + r);
                row.transform.localPosition = new Vector3(0, -50 - 140 * r);
                for (int i = 0; i < 2; i++)
                {
                    var holder = StickerHolderObject(b, row, "Sticker" + (r * 2 + i));
                    // Only grid holders carry the "Sticker" tag; the paste bar's holders do not.
                    holder.tag = "Sticker";
                    // Two holders a row, 120 apart, centred on the row.
                    holder.transform.localPosition = new Vector3(i == 0 ? -60 : 60, 0);
                    manager.stickerGos[r * 2 + i] = holder;
                }
            }
            return manager;
        }

        /// <summary>A sticker holder as StickerManager, Sticker and CSticker fill it (number, counts,
        /// image, likes), in every scene's grid.</summary>
        static GameObject StickerHolderObject(SkeletonBuilder b, GameObject parent, string name)
        {
            var holder = b.Child(parent, name, typeof(RawImage), typeof(Button), typeof(StickerHolder));
            b.Child(holder, "StickerImage", typeof(RawImage));
            b.Child(holder, "DownloadingIcon", typeof(Image));
            Label(b, holder, "StickerNumber");
            Label(b, holder, "ComentsAmmount");
            Label(b, holder, "LikesAmmount");
            b.Child(holder, "LikesImage", typeof(Image));
            return holder;
        }

        /// <summary>The bar of stickers to paste ("StickersParaPegar"), below the grid.</summary>
        static StickerParaPegarManager PasteBar(SkeletonBuilder b, GameObject canvas, StickerManager manager)
        {
            var go = b.Child(canvas, "StickersParaPegar", typeof(ScrollRect), typeof(BoxCollider2D), typeof(StickerParaPegarManager));
            // At y -1200, below the grid's bottom limit of -1030.
            go.transform.localPosition = new Vector3(0, -1200);
            var drop = go.GetComponent<BoxCollider2D>();
            drop.size = new Vector2(1080, 150);
            // The 1080 by 150 drop area starts disabled.
            drop.enabled = false;
            var bar = go.GetComponent<StickerParaPegarManager>();
            bar.scrollrect = go.GetComponent<ScrollRect>();
            bar.stickerBar = (RectTransform)go.transform;
            bar.showbarBtnImg = b.Child(go, "ShowBarButton", typeof(Image)).GetComponent<Image>();
            bar.stickerContainer = (RectTransform)b.Child(go, "PasteStickers").transform;
            bar.leftLimit = b.Child(go, "LeftLimit");
            bar.leftLimit.transform.localPosition = new Vector3(-700, 0);
            bar.rightLimit = b.Child(go, "RightLimit");
            bar.rightLimit.transform.localPosition = new Vector3(700, 0);
            bar.allowDragAndDrop = true;
            // Shorter than the 0.5 s the drag command holds still, so a drag from this bar passes
            // the hold.
            bar.dragHoldTime = 0.3f;
            bar.color = Color.gray;
            bar.stickerHolders = new GameObject[PasteHolders];
            for (int i = 0; i < PasteHolders; i++)
            {
                var holder = StickerHolderObject(b, bar.stickerContainer.gameObject, "Pegar" + i);
                // Holders at x -400, -280, ... 200, all inside the limits at -700 and 700.
                holder.transform.localPosition = new Vector3(-400 + 120 * i, 0);
                bar.stickerHolders[i] = holder;
            }
            return bar;
        }

        /// <summary>The sticker view ("StickerView"), shown by scale over the grid.</summary>
        static void StickerView(SkeletonBuilder b, GameObject canvas)
        {
            var go = b.Child(canvas, "StickerView", typeof(StickerViewManager));
            var view = go.GetComponent<StickerViewManager>();
            view.stickerContainer = b.Child(go, "StickerContainer");
            // Hidden by zero scale, not by deactivation, so its texts stay active and show in
            // every report.
            view.stickerContainer.transform.localScale = Vector3.zero;
            var frame = b.Child(view.stickerContainer, "StickerFrame", typeof(RawImage));
            view.stickerFrame = (RectTransform)frame.transform;
            view.stickerimage = b.Child(frame, "ViewImage", typeof(RawImage)).GetComponent<RawImage>();
            view.stickerBorder = b.Child(frame, "ViewBorder", typeof(RawImage)).GetComponent<RawImage>();
            view.stickerNumberText = Label(b, frame, "ViewNumber");
            view.buttonText = Label(b, b.Child(frame, "CommentsButton", typeof(Button)), "Text");
            view.commentCount = Label(b, b.Child(frame, "CommentsCount"), "Text");
            view.likesCount = Label(b, b.Child(frame, "LikesCount"), "Text");
            view.likeBtnUiImg = b.Child(frame, "LikeButton", typeof(Image), typeof(Button)).GetComponent<Image>();
            Label(b, view.likeBtnUiImg.gameObject, "Text");
            var comments = b.Child(frame, "CommentsContainer", typeof(ScrollRect));
            view.commentsContainer = (RectTransform)comments.transform;
            view.commentsScrollRect = comments.GetComponent<ScrollRect>();
            view.commentsScrollRect.verticalScrollbar = b.Child(comments, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            view.comments = Label(b, comments, "Comments");
            view.comments.gameObject.AddComponent<ContentSizeFitter>();
            view.comments.fontSize = 30;
            ((RectTransform)view.comments.transform).sizeDelta = new Vector2(600, 900);
            view.commentIF = b.Child(b.Child(frame, "CommentField"), "CommentInput", typeof(InputField)).GetComponent<InputField>();
            view.desfiarBtn = (RectTransform)b.Child(frame, "Desafiar", typeof(Button)).transform;
            view.intercambiarBtn = (RectTransform)b.Child(frame, "Intercambiar", typeof(Button)).transform;
            view.errorMjsD = b.Hidden(b.Child(go, "ErrorDesafio"));
            view.errorMjsI = b.Hidden(b.Child(go, "ErrorIntercambio"));
        }

        /// <summary>A section's button: name, percentage, artwork, fill and lock (SeccionButtonInfo).</summary>
        static GameObject SectionButton(SkeletonBuilder b, GameObject parent, string name)
        {
            // With no parent it is built as a prefab; otherwise it is built as a scene child.
            var go = parent == null ? b.Prefab(name, typeof(Image), typeof(Button), typeof(SeccionButtonInfo))
                : b.Child(parent, name, typeof(Image), typeof(Button), typeof(SeccionButtonInfo));
            var info = go.GetComponent<SeccionButtonInfo>();
            info.name = Label(b, go, "Name");
            info.percentage = Label(b, go, "Percentage");
            info.image = b.Child(go, "Image", typeof(Image)).GetComponent<Image>();
            info.relleno = b.Child(go, "Fill", typeof(Image)).GetComponent<Image>();
            info.lockedIcon = b.Child(go, "Locked", typeof(Image)).GetComponent<Image>();
            return go;
        }

        static void SeccionButtonPrefab(SkeletonBuilder b)
        {
            SectionButton(b, null, "SeccionButton");
        }

        static void SeccionBulletPrefab(SkeletonBuilder b)
        {
            b.Prefab("SeccionBullet", typeof(Image));
        }
    }
}
