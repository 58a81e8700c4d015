// Stand-in for the game's server (friends): the friend list with progress, invitations by
// e-mail, and which friends' stickers can be challenged for or swapped.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class FriendEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("user/fetchMyFriends", MyFriends);
            r.Add("user/invitar", Invitar);
            r.Add("figuritas/figuritas_para_desafiar/{userId}", c => WithUser(c, f => AllReserved(c.S, f, c.Me) ??
                Reply.Json(new JsonObject { ["figuritas"] = Stickers(c.S, c.Me, FreeMissing(c.S, f, c.Me)), ["user_id"] = f.Id })));
            r.Add("intercambios/figuritas_usuario_faltantes/{userId}", c => WithUser(c, f => AllReserved(c.S, f, c.Me) ??
                Reply.Json(Stickers(c.S, c.Me, FreeMissing(c.S, f, c.Me)))));
            r.Add("intercambios/figuritas_usuario/{userId}", c => WithUser(c, f =>
                Reply.Json(Stickers(c.S, c.Me, c.S.Stickers.Where(s => c.S.Free(f, s.Id) > 0)))));
            r.Add("figuritas/usuarios_desafio/{stickerId}", FriendsHolding);
            r.Add("intercambios/usuarios_sugeridos/{stickerId}", FriendsHolding);
        }

        static Reply WithUser(Call c, System.Func<User, Reply> then)
        {
            User u = c.S.UserById(c.ArgInt(0));
            return u == null ? Reply.Error("user.doesntExist", 404) : then(u);
        }

        /// <summary>The owner's free stickers that the viewer is missing.</summary>
        public static IEnumerable<Sticker> FreeMissing(GameState s, User owner, User viewer)
        {
            return s.Stickers.Where(x => s.Free(owner, x.Id) > 0 && s.Missing(viewer, x.Id));
        }

        /// <summary>The "all reserved" reply: the owner holds stickers the viewer is missing, but every
        /// copy is locked by an open challenge or trade.</summary>
        static Reply AllReserved(GameState s, User owner, User viewer)
        {
            bool held = s.Stickers.Any(x => s.Held(owner, x.Id) > 0 && s.Missing(viewer, x.Id));
            return held && !FreeMissing(s, owner, viewer).Any() ? Reply.Error("error.todasReservadasParaDesafios") : null;
        }

        static JsonArray Stickers(GameState s, User viewer, IEnumerable<Sticker> list)
        {
            JsonArray a = new JsonArray();
            foreach (Sticker x in list.OrderBy(x => x.Number)) a.Add(s.StickerJson(x, viewer));
            return a;
        }

        static Reply MyFriends(Call c)
        {
            JsonArray a = new JsonArray();
            foreach (User f in c.Me.Friends.Select(c.S.UserById).Where(f => f != null))
                a.Add(new JsonObject
                {
                    ["id"] = f.Id, ["username"] = f.Username, ["gender"] = f.Gender ?? "", ["image"] = f.Image, ["email"] = f.Email ?? "",
                    ["logros"] = UserEndpoints.Logros(c.S, f)
                });
            return Reply.Json(a);
        }

        static Reply Invitar(Call c)
        {
            string email = (c.F("email") ?? c.F("mail") ?? "").Trim();
            if (email.IndexOf('@') < 1) return Reply.Error("invite.invalidEmail");
            if (c.S.Users.Any(u => string.Equals(u.Email, email, System.StringComparison.OrdinalIgnoreCase))) return Reply.Error("invite.existing");
            if (!c.Me.Invited.Add(email.ToLowerInvariant())) return Reply.Error("invite.alreadyInvited");
            c.Me.AmigosInvitados++;
            c.Me.Points += 2;
            return Reply.Result("resultCode", "invite.sent");
        }

        /// <summary>The caller's friends holding a free copy of the sticker (UsersData, all strings).</summary>
        static Reply FriendsHolding(Call c)
        {
            JsonArray users = new JsonArray();
            foreach (User f in c.Me.Friends.Select(c.S.UserById).Where(f => f != null && c.S.Free(f, c.ArgInt(0)) > 0))
                users.Add(c.S.Basic(f));
            return Reply.Json(new JsonObject { ["users"] = users });
        }
    }
}
