// Stand-in for the game's server (accounts): log in and out, the current user, registration and
// profile edits, ranking, levels and achievements, notifications, countries and carriers.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class UserEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("user/authenticates", Authenticates, true);
            r.Add("user/current", Current);
            // The apiKey is the user's own (user/current hands it out): a log out ends the session on the device.
            r.Add("user/logout", c => Reply.Ok());
            r.Add("user/forgotPass", ForgotPass, true);
            r.Add("user/registersMinimum", RegistersMinimum, true);
            r.Add("user/mailIsRegistered", MailIsRegistered, true);
            r.Add("user/editMinimum", EditMinimum);
            r.Add("user/gratificationRegisters", Gratification);
            r.Add("user/edits", Edits);
            r.Add("user/userSubscription", Subscription);
            r.Add("user/top_users", TopUsers);
            r.Add("user/usersLevels", c => Reply.Json(new JsonArray(c.S.Levels.Select(l => (JsonNode)(l.Name + ":" + l.Min + "-" + l.Max)).ToArray())));
            r.Add("user/mis_logros", c => Reply.Json(Logros(c.S, c.Me)));
            r.Add("user/logrosLevels", c => Reply.Json(new JsonArray(
                (JsonNode)("Bronce:" + c.S.Settings.AchievementGoals[0]), (JsonNode)("Plata:" + c.S.Settings.AchievementGoals[1]),
                (JsonNode)("Oro:" + c.S.Settings.AchievementGoals[2]))));
            r.Add("user/onesignals", c => { c.Me.OneSignalId = c.F("oneSignalId"); return Reply.Ok(); });
            r.Add("user/allNotifications/{page}", AllNotifications);
            r.Add("notifications/markAllAsRead", MarkAllAsRead);
            r.Add("commons/countries", Countries, true);
            r.Add("commons/carriers", Carriers, true);
        }

        static Reply Authenticates(Call c)
        {
            string name = c.F("username") ?? "";
            User u = c.S.Users.FirstOrDefault(x => string.Equals(x.Username, name, StringComparison.OrdinalIgnoreCase)
                                                 || string.Equals(x.Email, name, StringComparison.OrdinalIgnoreCase));
            if (u == null) return Reply.Error("user.noAccount");
            if (u.Password != c.F("password")) return Reply.Error("user.notCorrectPass");
            if (u.ApiKey == null) u.ApiKey = Guid.NewGuid().ToString("N");
            return Reply.Result("apiKey", u.ApiKey);
        }

        /// <summary>Free credits come every few hours; they are handed out when the user is read.</summary>
        static void GiveFreeCredits(GameState s, User u)
        {
            while (s.Now() >= u.NextCreditsAt)
            {
                u.Credits += s.Settings.FreeCredits;
                u.NextCreditsAt = u.NextCreditsAt.AddHours(s.Settings.FreeCreditsHours);
                s.Notify(u, "notifications.freeCreditsForTime", "notifications");
            }
        }

        static Reply Current(Call c)
        {
            GameState s = c.S;
            User u = c.Me;
            GiveFreeCredits(s, u);
            int seconds = (int)Math.Ceiling((u.NextCreditsAt - s.Now()).TotalSeconds);
            return Reply.Json(new JsonObject
            {
                ["id"] = u.Id.ToString(), ["password"] = "", ["apiKey"] = u.ApiKey, ["username"] = u.Username,
                ["username_canonical"] = u.Username.ToLowerInvariant(), ["firstname"] = u.FirstName ?? "",
                ["lastname"] = u.LastName ?? "", ["pais"] = u.Pais ?? "", ["paquetes"] = u.Packs.ToString(),
                ["email"] = u.Email ?? "", ["birthdate"] = u.BirthDate.HasValue ? u.BirthDate.Value.ToString() : "",
                ["credits"] = u.Credits.ToString(), ["timeNextCredits"] = u.NextCreditsAt.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                ["image"] = u.Image ?? "", ["gender"] = u.Gender ?? "", ["carrier"] = u.Carrier ?? "",
                ["areaCode"] = u.AreaCode ?? "", ["phone"] = u.Phone ?? "", ["premium"] = GameState.Bool(u.Premium),
                ["alreadySubscribed"] = GameState.Bool(u.AlreadySubscribed), ["desafiosGanados"] = u.DesafiosGanados.ToString(),
                ["jerarquiaDesafios"] = s.LevelOf(u).Name.ToLowerInvariant(), ["intercambiosHechos"] = u.IntercambiosHechos.ToString(),
                ["intercambiosExtras"] = u.IntercambiosExtras.ToString(), ["enabled"] = "true",
                ["segundosParaCredito"] = seconds.ToString(), ["trivias_restantes"] = u.TriviasRestantes.ToString()
            });
        }

        static Reply ForgotPass(Call c)
        {
            string email = c.F("email") ?? "";
            if (!c.S.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                return Reply.Error("user.emailNotFound");
            c.S.MailsSent.Add(email);
            return Reply.Json(new JsonObject { ["result"] = "OK", ["message"] = "forgotPass.mailSent" });
        }

        static Reply RegistersMinimum(Call c)
        {
            string name = (c.F("username") ?? "").Trim();
            if (name.Length < 3 || name.Contains(' ') || c.S.Users.Any(u => string.Equals(u.Username, name, StringComparison.OrdinalIgnoreCase)))
                return Reply.Error("register.invalidUsername");
            GameState s = c.S;
            User u = new User
            {
                Id = s.NextId(s.Users, x => x.Id), Username = name, Credits = 50, Packs = 1, TriviasRestantes = 3,
                IntercambiosExtras = 5, ApiKey = Guid.NewGuid().ToString("N"), NextCreditsAt = s.Now().AddHours(s.Settings.FreeCreditsHours)
            };
            u.Image = "uploads/users/" + u.Id + ".png";
            s.Users.Add(u);
            s.Notify(u, "firstLogin.welcome", "firstLogin");
            s.Notify(u, "firstLogin.inviteYourFriends", "firstLogin");
            s.Notify(u, "firstLogin.readyToPlay", "firstLogin");
            return Reply.Result("api_key", u.ApiKey);
        }

        static bool ValidEmail(string e)
        {
            if (string.IsNullOrEmpty(e)) return false;
            int at = e.IndexOf('@');
            return at > 0 && e.IndexOf('.', at) > at + 1 && !e.EndsWith(".") && !e.Contains(' ');
        }

        static bool EmailTaken(GameState s, string email, User me)
        {
            return s.Users.Any(u => u != me && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        static Reply MailIsRegistered(Call c)
        {
            string email = c.F("email");
            if (!ValidEmail(email)) return Reply.Error("user.invalidEmail");
            if (EmailTaken(c.S, email, c.Me)) return Reply.Error("user.emailAlreadyRegistered");
            return Reply.Ok();
        }

        static Reply EditMinimum(Call c)
        {
            string email = c.F("email");
            if (!string.IsNullOrEmpty(email))
            {
                if (!ValidEmail(email)) return Reply.Error("user.invalidEmail");
                if (EmailTaken(c.S, email, c.Me)) return Reply.Error("user.emailAlreadyRegistered");
                c.Me.Email = email;
            }
            if (!string.IsNullOrEmpty(c.F("password"))) c.Me.Password = c.F("password");
            if (c.F("country") != null) c.Me.Pais = c.F("country");
            return Reply.Ok();
        }

        /// <summary>Filling a profile field for the first time earns a few credits.</summary>
        static Reply Gratification(Call c)
        {
            string field = c.F("field");
            if (!string.IsNullOrEmpty(field) && !string.IsNullOrEmpty(c.F("value")) && c.Me.Gratified.Add(field))
                c.Me.Credits += 5;
            return Reply.Json(new JsonObject { ["result"] = "OK", ["credits"] = c.Me.Credits });
        }

        static Reply Edits(Call c)
        {
            User u = c.Me;
            GameState s = c.S;
            string v = c.F("email");
            if (!string.IsNullOrEmpty(v) && v != u.Email)
            {
                if (!ValidEmail(v)) return Reply.Error("user.forminvalid", 400);
                if (EmailTaken(s, v, u))
                    return Reply.Error("SQLSTATE[23000]: Integrity constraint violation: 1062 Duplicate entry '" + v + "' for key 'email'", 400);
                u.Email = v;
            }
            v = c.F("username");
            if (!string.IsNullOrEmpty(v) && !s.Users.Any(x => x != u && string.Equals(x.Username, v, StringComparison.OrdinalIgnoreCase)))
                u.Username = v;
            if (!string.IsNullOrEmpty(c.F("firstName"))) u.FirstName = c.F("firstName");
            if (!string.IsNullOrEmpty(c.F("lastName"))) u.LastName = c.F("lastName");
            if (!string.IsNullOrEmpty(c.F("gender"))) u.Gender = c.F("gender");
            if (!string.IsNullOrEmpty(c.F("country"))) u.Pais = c.F("country");
            if (!string.IsNullOrEmpty(c.F("carrier"))) u.Carrier = c.F("carrier");
            if (!string.IsNullOrEmpty(c.F("areaCode"))) u.AreaCode = c.F("areaCode");
            if (!string.IsNullOrEmpty(c.F("phone"))) u.Phone = c.F("phone");
            if (!string.IsNullOrEmpty(c.F("password"))) u.Password = c.F("password");
            DateTime birth;
            if (DateTime.TryParseExact(c.F("birthDate") ?? "", new[] { "dd-MM-yyyy", "d-M-yyyy" }, CultureInfo.InvariantCulture,
                                       DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out birth))
                u.BirthDate = new DateTimeOffset(birth, TimeSpan.Zero).ToUnixTimeSeconds();
            v = c.F("image");
            if (!string.IsNullOrEmpty(v))
            {
                try
                {
                    byte[] bytes = Convert.FromBase64String(v);
                    u.Image = "uploads/users/" + u.Id + "_" + (s.Uploads.Count + 1) + ".png";
                    s.Uploads[u.Image] = bytes;
                }
                catch (FormatException)
                {
                    return Reply.Error("user.forminvalid", 400);
                }
            }
            return Reply.Json(new JsonObject { ["result"] = "OK", ["id"] = u.Id });
        }

        static Reply Subscription(Call c)
        {
            User u = c.Me;
            PhonePack pack = c.S.PhonePacks.FirstOrDefault(p => p.Subscription);
            JsonObject sub = new JsonObject
            {
                ["status"] = u.SubscriptionStatus, ["since"] = u.SubscriptionSince, ["payment"] = u.SubscriptionPayment,
                ["expiration"] = u.SubscriptionStatus == "notsuscribed" ? "" : DateTime.Parse(u.SubscriptionSince).AddDays(7).ToString("yyyy-MM-dd")
            };
            if (pack != null && u.SubscriptionStatus != "notsuscribed")
                sub["pack"] = new JsonObject
                {
                    ["name"] = pack.Name, ["price"] = pack.Price.ToString(CultureInfo.InvariantCulture), ["currency"] = "ARS",
                    ["frequency"] = "1", ["frequencyUnit"] = "week", ["credits"] = pack.Credits.ToString()
                };
            return Reply.Json(new JsonObject { ["subscription"] = sub });
        }

        static Reply TopUsers(Call c)
        {
            GameState s = c.S;
            JsonArray a = new JsonArray();
            foreach (User u in s.Users.OrderByDescending(x => x.Points).ThenBy(x => x.Id).Take(10))
            {
                Level l = s.LevelOf(u);
                a.Add(new JsonObject
                {
                    ["imagePath"] = u.Image, ["puntos"] = u.Points.ToString(), ["username"] = u.Username,
                    ["level"] = new JsonObject
                    {
                        ["limiteParaPasarDeNivel"] = (l.Max + 1).ToString(), ["nivel"] = l.Name.ToLowerInvariant(),
                        ["nivel_numero"] = s.LevelNumber(u).ToString()
                    }
                });
            }
            return Reply.Json(a);
        }

        public static JsonObject Logros(GameState s, User u)
        {
            Level l = s.LevelOf(u);
            return new JsonObject
            {
                ["logros"] = s.Achievements(u), ["puntos"] = u.Points, ["nivel"] = l.Name,
                ["nivel_numero"] = s.LevelNumber(u), ["next_bound"] = l.Max + 1
            };
        }

        static Reply AllNotifications(Call c)
        {
            GameState s = c.S;
            int per = s.Settings.ItemsPerPage;
            int page = Math.Max(1, c.ArgInt(0));
            var mine = s.Notifications.Where(n => n.User == c.Me.Id).OrderByDescending(n => n.Date).ThenByDescending(n => n.Id).ToList();
            JsonArray list = new JsonArray();
            foreach (Notification n in mine.Skip((page - 1) * per).Take(per)) list.Add(NotificationJson(s, c.Me, n));
            return Reply.Json(new JsonObject
            {
                ["page"] = page, ["count"] = mine.Count, ["unreadCount"] = mine.Count(n => !n.Read),
                ["itemsPerPage"] = per, ["notifications"] = list
            });
        }

        static Reply MarkAllAsRead(Call c)
        {
            int count = 0;
            foreach (Notification n in c.S.Notifications.Where(n => n.User == c.Me.Id && !n.Read))
            {
                n.Read = true;
                count++;
            }
            return Reply.Json(new JsonObject { ["result"] = "OK", ["notificationsMarkedAsReadCount"] = count });
        }

        static JsonObject UserRef(User u)
        {
            return new JsonObject { ["id"] = u.Id, ["username"] = u.Username, ["gender"] = u.Gender ?? "", ["image"] = u.Image, ["email"] = u.Email ?? "" };
        }

        static JsonObject ChallengeSticker(GameState s, int? id, User viewer)
        {
            if (id == null) return new JsonObject();
            Sticker st = s.StickerById(id.Value);
            return new JsonObject
            {
                ["id"] = st.Id, ["number"] = st.Number, ["image"] = GameState.Image(st),
                ["likes"] = s.Likes(st.Id), ["comments"] = s.CommentCount(st.Id), ["pegada"] = s.Pasted(viewer, st.Id)
            };
        }

        static JsonObject NotificationJson(GameState s, User me, Notification n)
        {
            JsonObject o = new JsonObject
            {
                ["id"] = n.Id, ["read"] = n.Read, ["sent"] = true, ["tipo"] = n.Tipo, ["clase"] = n.Clase,
                ["date"] = n.Date.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ")
            };
            if (n.Intercambio != null)
            {
                Trade t = s.Trades.First(x => x.Id == n.Intercambio);
                o["intecambioId"] = t.Id;
                o["intercambioPending"] = t.Status == 0;
            }
            if (n.RelatedUser != null) o["related_user"] = UserRef(s.UserById(n.RelatedUser.Value));
            if (n.Figurita != null) o["figurita"] = s.StickerJson(s.StickerById(n.Figurita.Value), me);
            if (n.Desafio != null)
            {
                Challenge ch = s.Challenges.First(x => x.Id == n.Desafio);
                int? winning = ch.Ganador == null ? (int?)null : (ch.Ganador == ch.Desafiante ? ch.FiguritaDesafiado : ch.FiguritaDesafiante);
                JsonObject ganadora = new JsonObject { ["id"] = winning ?? 0, ["pegada"] = winning != null && s.Pasted(me, winning.Value) };
                o["desafio"] = new JsonObject
                {
                    ["id"] = ch.Id, ["status"] = ch.Status, ["desafiado_agree_to_play"] = ch.Agreed,
                    ["desafiante"] = UserRef(s.UserById(ch.Desafiante)), ["desafiado"] = UserRef(s.UserById(ch.Desafiado)),
                    ["figurita_desafiado"] = ChallengeSticker(s, ch.FiguritaDesafiado, me),
                    ["figurita_desafiante"] = ChallengeSticker(s, ch.FiguritaDesafiante, me),
                    ["figuritaGanadora"] = new JsonObject { ["id"] = winning ?? 0 }
                };
                o["figuritaGanadora"] = ganadora;
            }
            return o;
        }

        static Reply Countries(Call c)
        {
            JsonArray a = new JsonArray();
            foreach (Country k in c.S.Countries)
                a.Add(new JsonObject
                {
                    ["code"] = k.Code, ["habilitado"] = "true", ["id"] = k.Id.ToString(), ["lang"] = k.Lang,
                    ["moneda"] = k.Moneda, ["name"] = k.Name, ["phoneCode"] = k.PhoneCode
                });
            return Reply.Json(a);
        }

        /// <summary>Carriers grouped under their country id, as the client's key rewrite expects.</summary>
        static Reply Carriers(Call c)
        {
            JsonObject o = new JsonObject();
            foreach (Country k in c.S.Countries)
            {
                JsonArray carriers = new JsonArray();
                foreach (Carrier x in c.S.Carriers.Where(x => x.Country == k.Id))
                    carriers.Add(new JsonObject
                    {
                        ["country"] = new JsonObject { ["code"] = k.Code, ["habilitado"] = "true", ["id"] = k.Id.ToString(), ["lang"] = k.Lang,
                                                       ["moneda"] = k.Moneda, ["name"] = k.Name, ["phoneCode"] = k.PhoneCode },
                        ["habilitado"] = "true", ["id"] = x.Id.ToString(), ["name"] = x.Name,
                        ["tcb_code"] = x.TcbCode.ToString(), ["tcb_enabled"] = "true"
                    });
                o[k.Id.ToString()] = new JsonArray(new JsonObject { ["phoneCarrier"] = carriers });
            }
            return Reply.Json(o);
        }
    }
}
