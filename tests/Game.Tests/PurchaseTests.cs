/*
 * Walks the buy bar's shop for credits and premium, paid through the store (Unity IAP) or by phone
 * bill with a PIN, and the check of a phone's existing subscription. A test that sets only the
 * store's success or only the server's paid mark tests a failure path, and one that sets both
 * tests success. Lost confirmations come from pointing the static Request.server at an unreachable
 * port and restoring it afterwards. Each test starts from a fresh log-in, and ana holds 120
 * credits before any purchase.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    // Jobs 29-31: the shop in the buy bar. Billing answers unpaid; a test marks a purchase paid
    // with the store's and the server's own test calls.
    public class PurchaseTests : PlayerTest
    {
        /// <summary>
        /// Path of the text in the shop's result popup.
        /// </summary>
        const string Popup = "BuyPopUp/Message/Text";

        /// <summary>A Google Play receipt as Unity IAP hands it: the payload and its json are strings.</summary>
        static string Receipt(string token)
        {
            // The token object is serialized as a JSON string, so for "tok-1" json holds
            // {"purchaseToken":"tok-1"} in quotes, with its inner quotes escaped.
            string json = JsonSerializer.Serialize("{\"purchaseToken\":\"" + token + "\"}");
            // That string is wrapped as {"json": …} and serialized again, so Payload is a string
            // whose json field is itself a string: two levels of escaping.
            return "{\"Store\":\"GooglePlay\",\"Payload\":" + JsonSerializer.Serialize("{\"json\":" + json + "}") + "}";
        }

        void PhoneForm()
        {
            // Area code 11 and number 45678901 are the same phone that ValidatePhone checks later.
            Do("set PhoneDataForm/AreaCode 11", "set PhoneDataForm/Phone 45678901", "call PhoneDataForm PhoneDataFormController.Confirm");
        }

        void ValidatePhone()
        {
            Do("call BuyBar BuyBarController.OpenSuscriptionValidation",
                "set SuscriptionValidationForm/AreaCode 11", "set SuscriptionValidationForm/Phone 45678901",
                "call SuscriptionValidationForm SuscriptionValidationFormController.Confirm");
        }

        /// <summary>From the credits shop through the phone form to the PIN form; returns the credits
        /// of the pack the carousel offered.</summary>
        int BuyCreditsByPhone()
        {
            Do("call PurchaseCoinsMenu PurchaseCoinsMenuController.BuyCreditsByPhone");
            PhoneForm();
            // The offered credits are read from the carousel's price text; int.Parse throws if no
            // "n Créditos" is found there.
            int credits = int.Parse(Regex.Match(Text("ChooseCoinPackMenu/TotalPrice/Text"), @"(\d+) Créditos").Groups[1].Value);
            Do("call ChooseCoinPackMenu ChooseCoinPackMenuController.SelectPack");
            return credits;
        }

        [Fact]
        public void AfterACountryWithNoAreaCodeTheNextCountryStillAsksForItsCode()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop", "call PurchaseCoinsMenu PurchaseCoinsMenuController.BuyCreditsByPhone",
                "set PhoneDataForm/Country 1", "set PhoneDataForm/PhoneNoAreaCode 1198765432");
            // Confirm's interactable flag shows whether the form accepts its current fields.
            var confirm = UnityEngine.GameObject.Find("Canvas/BuyBar/BuyController/PhoneDataForm/Confirm").GetComponent<UnityEngine.UI.Button>();
            Assert.True(confirm.interactable);

            // Country 0 needs both an area code and a phone, so the button goes off here and stays
            // off with the phone alone.
            Do("set PhoneDataForm/Country 0");
            Assert.False(confirm.interactable);
            Do("set PhoneDataForm/Phone 45678901");
            Assert.False(confirm.interactable);
            Do("set PhoneDataForm/AreaCode 11");
            Assert.True(confirm.interactable);
        }

        [Fact]
        public void StoreCreditsShowTheCentrePackAndAreDeclinedUnpaid()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop", "call PurchaseCoinsMenu PurchaseCoinsMenuController.BuyCreditsByIStore");
            // The carousel starts on its centre pack: 700 credits at 4.99.
            Assert.Contains("700 Créditos", Text("ChooseCoinPackMenu/TotalPrice/Text"));
            Assert.Contains("4.99", Text("ChooseCoinPackMenu/TotalPrice/Text"));

            Do("call ChooseCoinPackMenu ChooseCoinPackMenuController.SelectPack");
            Assert.Equal("Ups\nEl pago fue rechazado", Text(Popup));
            Assert.False(Active("WaitingPanel"));
            // Declined billing changes nothing: the waiting panel closes and ana keeps 120.
            Assert.Equal(120, ServerUser("ana").Credits);

            Do("click BuyPopUp/MainButton");
            Assert.True(Active("PurchaseCoinsMenu"));
        }

        [Fact]
        public void AStorePurchaseCountsOnlyWhenTheServerTakesItsReceipt()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop", "call PurchaseCoinsMenu PurchaseCoinsMenuController.BuyCreditsByIStore");
            // The store succeeds, but the server's payment is not marked paid, so the receipt is
            // refused and no credits are added.
            UnityPurchasing.SucceedNextPurchaseForTest(Receipt("tok-1"));
            Do("call ChooseCoinPackMenu ChooseCoinPackMenuController.SelectPack");
            Assert.Equal("¡Ups, Algo ha fallado!\nHubo un error en la compra", Text(Popup));
            Assert.Equal(120, ServerUser("ana").Credits);

            // A swipe brings the next pack to the centre: that is the one bought.
            Do("click BuyPopUp/MainButton", "call PurchaseCoinsMenu PurchaseCoinsMenuController.BuyCreditsByIStore", "drag Item3 Item2");
            // The swipe moves the 100-credit pack at 0.99 into the centre.
            Assert.Contains("100 Créditos", Text("ChooseCoinPackMenu/TotalPrice/Text"));
            Assert.Contains("0.99", Text("ChooseCoinPackMenu/TotalPrice/Text"));
            UnityPurchasing.SucceedNextPurchaseForTest(Receipt("tok-2"));
            server.State.MarkNextPaymentPaidForTest();
            Do("call ChooseCoinPackMenu ChooseCoinPackMenuController.SelectPack");
            Assert.Equal("¡Compra de Créditos\nExitosa!", Text(Popup));
            // Store and server both accept this time: 120 + 100 makes 220, on the server and in
            // the bar.
            Assert.Equal(220, ServerUser("ana").Credits);
            Assert.Equal("220", Text("BuyBar/Credits"));
        }

        [Fact]
        public void PhoneBillCreditsOfTheCarrierReachThePinAndAreRefusedUnpaid()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop");
            int credits = BuyCreditsByPhone();
            // The PIN form sums up the carrier's pack that the carousel offered.
            var pack = server.State.PhonePacks.Find(p => p.Credits == credits && !p.Subscription);
            Assert.Contains(credits + " Creditos", Text("CoinsPackBrief/Price/Text"));
            Assert.Contains("ARS$ " + pack.Price, Text("CoinsPackBrief/Price/Text"));

            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.Equal("¡Ups, Algo ha fallado!", Text(Popup));
            // The PIN is refused while unpaid, so both balances stay at 120.
            Assert.Equal(120, ServerUser("ana").Credits);
            Assert.Equal("120", Text("BuyBar/Credits"));
        }

        [Fact]
        public void APaidPhoneBillAddsTheCreditsAndALostConfirmationIsNoSuccess()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenCreditsShop");
            BuyCreditsByPhone();
            // The connection drops on the way to the confirmation.
            string url = Request.server;
            // Port 9 on the loopback address gets no answer, so the confirmation request fails;
            // the real address is kept to be put back.
            Request.server = "http://127.0.0.1:9/";
            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.Equal("¡Ups, Algo ha fallado!", Text(Popup));
            Assert.Equal("120", Text("BuyBar/Credits"));

            // This is restored before the next buy, or the next purchase would fail the same way.
            Request.server = url;
            Do("click BuyPopUp/MainButton");
            int credits = BuyCreditsByPhone();
            server.State.MarkNextPaymentPaidForTest();
            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.Equal("¡Compra de Créditos\nExitosa!", Text(Popup));
            // The paid purchase adds exactly the credits the carousel offered to the 120.
            Assert.Equal(120 + credits, ServerUser("ana").Credits);
            Assert.Equal((120 + credits).ToString(), Text("BuyBar/Credits"));
        }

        [Fact]
        public void SubscribingByStoreOrPhoneAndCheckingASubscriptionAreRefusedUnpaid()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenPremiumShop", "call PurchaseSuscriptionMenu PurchaseSuscriptionMenuController.PurchaseByIStore");
            Assert.Equal("Ups\nEl pago fue rechazado", Text(Popup));

            Do("click BuyPopUp/MainButton", "call PurchaseSuscriptionMenu PurchaseSuscriptionMenuController.PurchaseByPhone");
            PhoneForm();
            // The subscription's PIN form names the weekly premium pack.
            Assert.Contains("Premium semanal", Text("CoinsPackBrief/Price/Text"));
            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.Equal("¡Ups, Algo ha fallado!", Text(Popup));

            // A lost confirmation is no subscription either.
            Do("click BuyPopUp/MainButton", "call PurchaseSuscriptionMenu PurchaseSuscriptionMenuController.PurchaseByPhone");
            PhoneForm();
            // The confirmation is lost as in the credit test, and the address is restored right
            // after so that the validation below reaches the server.
            Request.server = "http://127.0.0.1:9/";
            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.Equal("¡Ups, Algo ha fallado!", Text(Popup));
            Request.server = server.Url;

            // A check of a phone with no subscription is refused, and it takes no payment.
            server.State.MarkNextPaymentPaidForTest();
            Do("click BuyPopUp/MainButton");
            ValidatePhone();
            Assert.Equal("Los datos ingresados son incorrectos", Text("ValidationPopUp/Message/Text"));
            Assert.False(ServerUser("ana").Premium);
            Assert.True(Active("BePremium"));
        }

        [Fact]
        public void APaidStoreSubscriptionMakesTheUserPremium()
        {
            LogIn("ana", "ana123");
            Do("call BuyBar BuyBarController.OpenPremiumShop");
            UnityPurchasing.SucceedNextPurchaseForTest(Receipt("sub-1"));
            // Both test calls are set before the purchase, so the receipt is taken and the
            // subscription counts.
            server.State.MarkNextPaymentPaidForTest();
            Do("call PurchaseSuscriptionMenu PurchaseSuscriptionMenuController.PurchaseByIStore");

            Assert.Equal("¡Suscripción Exitosa!", Text(Popup));
            Assert.True(ServerUser("ana").Premium);
            Assert.True(Active("ImPremium"));
            Do("click BuyPopUp/MainButton");
            // Closing the success popup leads to the menu shown to a premium user.
            Assert.True(Active("IAmPremiumMenu"));
        }

        [Fact]
        public void APhoneThatHoldsAnotherUsersSubscriptionIsTaken()
        {
            LogIn("beto", "beto123");
            Do("call BuyBar BuyBarController.OpenPremiumShop", "call PurchaseSuscriptionMenu PurchaseSuscriptionMenuController.PurchaseByPhone");
            // beto subscribes with the phone the form fills in, and his payment is marked paid.
            PhoneForm();
            server.State.MarkNextPaymentPaidForTest();
            Do("set PinDataForm/Pin 1234", "call PinDataForm CompletePurchaseFormController.SendPin");
            Assert.True(ServerUser("beto").Premium);

            LogInAgainAs("ana", "ana123");
            ValidatePhone();
            // Validating that same phone as ana is refused because it already holds beto's
            // subscription, and ana stays non-premium.
            Assert.Equal("Ese telefono ya fue ingresado", Text("ValidationPopUp/Message/Text"));
            Assert.False(ServerUser("ana").Premium);
        }
    }
}
