// Stand-in for the game's server (billing): the phone-bill and store pack lists, the PIN by SMS,
// and the charges. Every charge answers unpaid unless a test's own in-process call
// (GameState.MarkNextPaymentPaidForTest) has marked the next one paid.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class PaymentEndpoints
    {
        const string Unpaid = "pagos.pagoRechazado";

        public static void Map(Routes r)
        {
            r.Add("commons/packs", Packs, true);
            r.Add("packs/listPackForPurchasesAndroid", StorePacks, true);
            r.Add("pagos/sendPin", SendPin);
            r.Add("pagos/buyCreditsTCB", BuyCredits);
            r.Add("pagos/subscribeTCB", Subscribe);
            r.Add("pagos/validateAlreadySubscribedUser", ValidateAlreadySubscribed);
            r.Add("pagos/purchaseInAppAndroid", Purchase);
            r.Add("pagos/suscribtionInAppAndroid", c =>
            {
                if (!c.S.TakePayment()) return Reply.Error(Unpaid);
                StartSubscription(c.S, c.Me, "store");
                return Reply.Ok();
            });
            r.Add("pagos/unsubscribeMP", Unsubscribe);
            r.Add("pagos/unsubscribeTCB", Unsubscribe);
        }

        static Reply Packs(Call c)
        {
            GameState s = c.S;
            JsonArray packs = new JsonArray();
            foreach (PhonePack p in s.PhonePacks)
            {
                JsonArray carriers = new JsonArray();
                foreach (Carrier k in s.Carriers.Where(k => p.Carriers.Contains(k.Id)))
                {
                    Country country = s.Countries.First(x => x.Id == k.Country);
                    carriers.Add(new JsonObject
                    {
                        ["id"] = k.Id, ["name"] = k.Name, ["tcb_code"] = k.TcbCode,
                        ["country"] = new JsonObject { ["id"] = country.Id, ["name"] = country.Name, ["moneda"] = country.Moneda, ["phone_code"] = country.PhoneCode }
                    });
                }
                packs.Add(new JsonObject
                {
                    ["id"] = p.Id, ["code"] = p.Code, ["name"] = p.Name, ["description"] = p.Description, ["price"] = p.Price,
                    ["credits"] = p.Credits, ["payment"] = "celular", ["enabled"] = 1, ["subscription"] = p.Subscription ? 1 : 0,
                    ["carriers"] = carriers
                });
            }
            return Reply.Json(new JsonObject { ["packs"] = packs });
        }

        static Reply StorePacks(Call c)
        {
            JsonArray a = new JsonArray();
            foreach (StorePack p in c.S.StorePacks)
                a.Add(new JsonObject { ["compraInApp"] = p.ProductId, ["credits"] = p.Credits, ["name"] = p.Name, ["price"] = p.Price, ["currency"] = p.Currency });
            return Reply.Json(a);
        }

        /// <summary>The PIN goes by SMS to a phone of the carrier's country; sending it charges nothing.</summary>
        static Reply SendPin(Call c)
        {
            Carrier carrier = c.S.Carriers.FirstOrDefault(k => k.Id == c.FInt("carrierId"));
            Country country = carrier == null ? null : c.S.Countries.First(x => x.Id == carrier.Country);
            string phone = c.F("phone") ?? "";
            if (country == null || !phone.StartsWith(country.PhoneCode) || phone.Length < country.PhoneCode.Length + 6)
                return Reply.Error("subscription.cantSendPin");
            return Reply.Result("status", "OK");
        }

        static PhonePack PhonePackFor(Call c, bool subscription)
        {
            int carrier = c.FInt("carrierId");
            return c.S.PhonePacks.FirstOrDefault(p => p.Code == c.FInt("packCode") && p.Subscription == subscription && p.Carriers.Contains(carrier));
        }

        static Reply BuyCredits(Call c)
        {
            PhonePack pack = PhonePackFor(c, false);
            if (pack == null) return Reply.Error("pagos.packInvalido", 400);
            if (!c.S.TakePayment()) return Reply.Error(Unpaid);
            c.Me.Credits += pack.Credits;
            c.S.Notify(c.Me, "notifications.tcbCredits", "notifications");
            return Reply.Json(new JsonObject { ["status"] = "OK", ["credits"] = c.Me.Credits });
        }

        static void StartSubscription(GameState s, User u, string payment)
        {
            u.Premium = true;
            u.AlreadySubscribed = true;
            u.SubscriptionStatus = "active";
            u.SubscriptionPayment = payment;
            u.SubscriptionSince = s.Now().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>The user whose active phone-bill subscription is on this phone (the international
        /// number, as the subscription was charged to it), or null.</summary>
        static User PhoneSubscriber(GameState s, string phone)
        {
            return s.Users.FirstOrDefault(u => u.AlreadySubscribed && u.SubscriptionPayment == "tcb" && u.SubscriptionPhone == phone);
        }

        static Reply Subscribe(Call c)
        {
            PhonePack pack = PhonePackFor(c, true);
            if (pack == null) return Reply.Error("pagos.packInvalido", 400);
            string phone = c.F("phone");
            User holder = PhoneSubscriber(c.S, phone);
            if (holder != null && holder != c.Me) return Reply.Error("subscription.tcb.phoneUsedByOtherUser");
            if (!c.S.TakePayment()) return Reply.Error(Unpaid);
            StartSubscription(c.S, c.Me, "tcb");
            c.Me.SubscriptionPhone = phone;
            c.Me.Credits += pack.Credits;
            c.S.Notify(c.Me, "notifications.tcbSubscription", "notifications");
            return Reply.Result("result", "OK");
        }

        /// <summary>Checks a phone that is said to hold the caller's phone-bill subscription: OK only
        /// when it does. A check is no payment.</summary>
        static Reply ValidateAlreadySubscribed(Call c)
        {
            Country country = c.S.Countries.FirstOrDefault(x => x.Id == c.FInt("country"));
            User holder = country == null ? null : PhoneSubscriber(c.S, country.PhoneCode + c.F("areaCode") + c.F("phone"));
            if (holder == null) return Reply.Error("subscription.tcb.notSubscribed");
            if (holder != c.Me) return Reply.Error("subscription.tcb.phoneUsedByOtherUser");
            return Reply.Result("status", "OK");
        }

        static Reply Purchase(Call c)
        {
            StorePack pack = c.S.StorePacks.FirstOrDefault(p => p.ProductId == c.F("packAndroidId"));
            if (pack == null) return Reply.Error("inapp.packInvalido", 400);
            if (!c.S.TakePayment()) return Reply.Error(Unpaid);
            c.Me.Credits += pack.Credits;
            return Reply.Json(new JsonObject { ["result"] = "OK", ["credits"] = c.Me.Credits });
        }

        /// <summary>Cancelling keeps premium until the paid period ends; only renewal stops.</summary>
        static Reply Unsubscribe(Call c)
        {
            if (c.Me.SubscriptionStatus != "active") return Reply.Error("subscription.notSubscribed");
            c.Me.SubscriptionStatus = "cancelled";
            c.Me.AlreadySubscribed = false;
            c.S.Notify(c.Me, "notifications.cancelSubscription", "notifications");
            return Reply.Ok();
        }
    }
}
