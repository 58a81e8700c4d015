// Skeletons of the shop in the buy bar (jobs 29-31): the credits and premium menus, the buy flow
// (pack carousel, phone form, PIN form) and the check of an existing phone subscription.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>The shop panels of the buy bar.</summary>
        static void Shop(SkeletonBuilder b, BuyBarController bar)
        {
            // The pack carousel measures itself against the canvas's scaler.
            var canvas = bar.transform.parent.gameObject;
            // A scaler is added only when the canvas has none, so one already set up on the canvas
            // keeps its settings and the canvas never carries two.
            if (canvas.GetComponent<CanvasScaler>() == null) canvas.AddComponent<CanvasScaler>();
            // The buy flow is built first because both the credits menu and the premium menu below
            // are handed the BuyController it returns.
            var buy = BuyFlow(b, bar);

            // The controller goes onto the bar's existing credits-menu object. Its store and phone
            // buttons are plain signs with buttons, and any purchase they start runs through the
            // shared buy flow.
            var coins = bar.purchaseCoinsMenuController.AddComponent<PurchaseCoinsMenuController>();
            coins.mainText = Label(b, coins.gameObject, "Text");
            coins.iStorePurchaseButton = Sign(b, coins.gameObject, "IStoreButton", true);
            coins.phonePurchaseButton = Sign(b, coins.gameObject, "PhoneButton", true);
            coins.buyController = buy;

            var premium = bar.purchaseSuscriptionMenuController.AddComponent<PurchaseSuscriptionMenuController>();
            var go = premium.gameObject;
            premium.mainText = Label(b, go, "Text");
            premium.creditsSign = Sign(b, go, "Credits");
            premium.stickerPackSign = Sign(b, go, "Packs");
            premium.challengeSign = Sign(b, go, "Challenges");
            premium.swapSign = Sign(b, go, "Swaps");
            premium.triviasSign = Sign(b, go, "Trivias");
            premium.giftsSign = Sign(b, go, "Gifts");
            // The store button is built by hand rather than through Sign because it carries two
            // texts. Wire sets its MainText and SubText fields by name, not by assignment.
            var twoLines = b.Child(go, "IStoreButton", typeof(Image), typeof(Button), typeof(TwoLinesSignController));
            premium.purchaseByIStoreButton = twoLines.GetComponent<TwoLinesSignController>();
            SkeletonBuilder.Wire(premium.purchaseByIStoreButton, "MainText", Label(b, twoLines, "MainText"));
            SkeletonBuilder.Wire(premium.purchaseByIStoreButton, "SubText", Label(b, twoLines, "SubText"));
            premium.purchaseByPhoneButton = Sign(b, go, "PhoneButton", true);
            premium.ImSuscribedButton = Sign(b, go, "ImSuscribedButton", true);
            premium.buyMenu = buy;

            // What a premium user sees: the panel's art, a label here.
            var iAmPremium = bar.iAmPremiumPackMenuScreen.AddComponent<PremiumMenuController>();
            iAmPremium.mainText = Label(b, iAmPremium.gameObject, "Text");
            // This text is fixed when the skeleton is built, so the premium panel always shows the
            // same label.
            iAmPremium.mainText.text = "Ya eres premium";

            // The validation form repeats the buy flow's phone form field for field, but binds
            // each dropdown and input to this controller. The variable go is reused for the form's
            // object.
            var check = bar.suscriptionValidationForm.AddComponent<SuscriptionValidationFormController>();
            go = check.gameObject;
            check.title = Label(b, go, "Title");
            check.instructionText = Label(b, go, "Instruction");
            // The lambdas drop the new index or text they receive and call the form's setter with
            // no argument.
            check.countryDropdown = PhoneDropdown(b, go, "Country", v => check.SetCountry());
            check.phoneCompanyDropdown = PhoneDropdown(b, go, "Carrier", v => check.SetPhoneCompany());
            check.internationalAreaCodeText = Label(b, go, "InternationalCode");
            check.areaCodeInputField = PhoneInput(b, go, "AreaCode", s => check.SetAreaCode());
            check.phoneNumberInputField = PhoneInput(b, go, "Phone", s => check.SetPhoneNumber());
            // Both phone inputs call SetPhoneNumber, so finishing an edit in either one updates
            // the number.
            check.phoneNumberInputFieldNoAreaCode = PhoneInput(b, go, "PhoneNoAreaCode", s => check.SetPhoneNumber());
            check.buttonConfirm = Sign(b, go, "Confirm", true);
            check.WaitForAMoment = b.Hidden(b.Child(go, "WaitForAMoment"));
            check.popUp = PopUp(b, go, "ValidationPopUp");
        }

        /// <summary>The buy flow under "BuyController": carousel of packs, phone form, PIN form,
        /// the waiting panel and the result popup.</summary>
        static BuyController BuyFlow(SkeletonBuilder b, BuyBarController bar)
        {
            // The BuyController is added to the bar's buyController object and gets the bar back,
            // so the flow and its bar can each reach the other.
            var go = bar.buyController;
            var buy = go.AddComponent<BuyController>();
            buy.buyBarController = bar;
            buy.waitingPanel = b.Hidden(b.Child(go, "WaitingPanel")).GetComponent<RectTransform>();
            // Label returns the Text it makes, so the waiting panel's message is set in the same
            // step. The panel itself starts hidden.
            Label(b, buy.waitingPanel.gameObject, "Text").text = "Procesando";
            buy.popUp = PopUp(b, go, "BuyPopUp");
            buy.parentForAnim = b.Child(go, "StarsParent", typeof(Animator));
            buy.starsPrefab = Resources.Load<GameObject>("PackStars");

            // The packs: three items in a snapping carousel; the one at the selector's x is chosen.
            var menuGo = b.Hidden(b.Child(go, "ChooseCoinPackMenu", typeof(ChooseCoinPackMenuController)));
            // The pack menu starts hidden. The selector below holds both this menu and the
            // BuyController.
            buy.chooseCoinPackMenu = menuGo.GetComponent<ChooseCoinPackMenuController>();
            buy.chooseCoinPackMenu.stickerPriceSign = Sign(b, menuGo, "StickerPrice");
            buy.chooseCoinPackMenu.totalPriceSign = Sign(b, menuGo, "TotalPrice");
            buy.chooseCoinPackMenu.buttonBuy = Sign(b, menuGo, "BuyButton", true);
            var selector = b.Child(menuGo, "CoinPackSelector", typeof(CoinPackSelectorController)).GetComponent<CoinPackSelectorController>();
            selector.buyCreditsController = buy;
            selector.buyCreditsMenuController = buy.chooseCoinPackMenu;
            // ScrollRect and HorizontalScrollSnap sit on one object. The viewport is the scroll's
            // child and the content is the viewport's child, the chain the ScrollRect's viewport
            // and content fields point into.
            var scrollGo = b.Child(selector.gameObject, "Scroll", typeof(ScrollRect), typeof(HorizontalScrollSnap));
            selector.scrollRect = scrollGo.GetComponent<ScrollRect>();
            selector.scrollRect.viewport = b.Child(scrollGo, "Viewport").GetComponent<RectTransform>();
            selector.scrollRect.content = b.Child(selector.scrollRect.viewport.gameObject, "Content").GetComponent<RectTransform>();
            // With snapping on, the carousel comes to rest on one item rather than between two.
            scrollGo.GetComponent<HorizontalScrollSnap>().activateSnapping = true;
            selector.coinItems = new CoinIconData[3];
            for (int i = 0; i < 3; i++)
            {
                var item = b.Child(selector.scrollRect.content.gameObject, "Item" + (i + 1), typeof(CoinIconData)).GetComponent<CoinIconData>();
                // The items stand 300 apart around the content's origin. For i = 0, 1 and 2, x is
                // 300 × (i − 1), giving −300, 0 and 300, so the second item starts at the centre.
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(300 * (i - 1), 0);
                b.Sized(item, "coinsImagesArray", 3);
                selector.coinItems[i] = item;
            }

            var phoneGo = b.Hidden(b.Child(go, "PhoneDataForm", typeof(PhoneDataFormController)));
            // The chained assignment stores the form in the BuyController and in the local
            // variable phone, which the callbacks below capture.
            var phone = buy.phoneDataForm = phoneGo.GetComponent<PhoneDataFormController>();
            phone.title = Label(b, phoneGo, "Title");
            phone.instructionText = Label(b, phoneGo, "Instruction");
            phone.countryDropdown = PhoneDropdown(b, phoneGo, "Country", v => phone.SetCountry());
            phone.phoneCompanyDropdown = PhoneDropdown(b, phoneGo, "Carrier", v => phone.SetPhoneCompany());
            phone.internationalAreaCodeText = Label(b, phoneGo, "InternationalCode");
            phone.areaCodeInputField = PhoneInput(b, phoneGo, "AreaCode", s => phone.SetAreaCode());
            phone.phoneNumberInputField = PhoneInput(b, phoneGo, "Phone", s => phone.SetPhoneNumber());
            phone.phoneNumberInputFieldNoAreaCode = PhoneInput(b, phoneGo, "PhoneNoAreaCode", s => phone.SetPhoneNumber());
            phone.buttonConfirm = Sign(b, phoneGo, "Confirm", true);
            // Besides Confirm, this form has a separate Suscribe button, which the validation form
            // does not.
            phone.buttonSuscribe = Sign(b, phoneGo, "Suscribe", true);

            // The PIN form starts hidden like the phone form, and both are siblings of the pack
            // menu under the buy flow's object.
            var pinGo = b.Hidden(b.Child(go, "PinDataForm", typeof(CompletePurchaseFormController)));
            var pin = buy.PinDataForm = pinGo.GetComponent<CompletePurchaseFormController>();
            pin.coinsPack = b.Child(pinGo, "CoinsPackBrief", typeof(CoinsPackBrief)).GetComponent<CoinsPackBrief>();
            b.Sized(pin.coinsPack, "coins", 3);
            // The brief's priceSign field is set through Wire by its name, and its Price sign is
            // made as the brief's own child.
            SkeletonBuilder.Wire(pin.coinsPack, "priceSign", Sign(b, pin.coinsPack.gameObject, "Price"));
            pin.informativeText = Label(b, pinGo, "Informative");
            pin.actionText = Label(b, pinGo, "Action");
            // The PIN field reuses PhoneInput, so it gets the same Placeholder and Text children
            // and calls SetPin when editing ends.
            pin.pinInputField = PhoneInput(b, pinGo, "Pin", s => pin.SetPin());
            pin.button = Sign(b, pinGo, "Confirm", true);
            return buy;
        }

        /// <summary>A dropdown of the phone forms, with its caption and its sign, calling the form
        /// when its value changes (its OnValueChanged in the scene).</summary>
        static Dropdown PhoneDropdown(SkeletonBuilder b, GameObject parent, string name, UnityAction<int> changed)
        {
            // The Image and the Dropdown share one object. The caption and the sign's title are
            // its two child labels.
            var go = b.Child(parent, name, typeof(Image), typeof(Dropdown));
            var drop = go.GetComponent<Dropdown>();
            drop.captionText = Label(b, go, "Label");
            // The SignController is added to the dropdown's own object, so the form's title for
            // the field travels with it.
            go.AddComponent<SignController>().signText = Label(b, go, "Title");
            // The listener is added to this dropdown only, so each call wires just the form whose
            // callback was passed in.
            drop.onValueChanged.AddListener(changed);
            return drop;
        }

        /// <summary>An input of the phone forms, with its text and placeholder, calling the form
        /// when editing ends (its OnEndEdit in the scene).</summary>
        static InputField PhoneInput(SkeletonBuilder b, GameObject parent, string name, UnityAction<string> edited)
        {
            // The Image gives the field its background, and the InputField on the same object is
            // what the form keeps.
            var input = b.Child(parent, name, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            Label(b, input.gameObject, "Placeholder");
            // Only the Text child becomes the field's text component. The Placeholder label is
            // made but not assigned to the field here.
            input.textComponent = Label(b, input.gameObject, "Text");
            input.onEndEdit.AddListener(edited);
            return input;
        }
    }
}
