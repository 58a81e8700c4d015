// Stand-in for the game's server (album and stickers): albums, sections, pages, the user's
// stickers by category, pasting, likes, comments, and packs (open, first pack, buy with credits).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class AlbumEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("user/mis_albumes_completados", MisAlbumes);
            r.Add("seccion/secciones_by_album/{id}", SeccionesByAlbum);
            r.Add("seccion/get_seccion_and_others/{id}", SeccionAndOthers);
            r.Add("seccion/getInfoBySeccion/{id}", InfoBySeccion);
            r.Add("seccion/get_album_by_seccion/{id}", AlbumBySeccion);
            r.Add("album/getExtra/{id}", c => SectionsOfAlbum(c, c.ArgInt(0)));
            r.Add("album/getExtraBySeccion/{id}", c =>
            {
                Section sec = c.S.Sections.FirstOrDefault(x => x.Id == c.ArgInt(0));
                return sec == null ? Reply.Error("seccion.doesntExist", 404) : SectionsOfAlbum(c, sec.Album);
            });
            r.Add("pagina/fetch/{id}", PaginaFetch);
            r.Add("figuritas/fetchFiguritaData/{id}", c => WithSticker(c, s => Reply.Json(c.S.StickerJson(s, c.Me))));
            r.Add("figuritas/fetchComments/{id}", FetchComments);
            r.Add("figuritas/comments", AddComment);
            r.Add("figuritas/fetch_figuritas/{category}", FetchByCategory);
            r.Add("user/mis_figuritas", c => StickerList(c, c.S.Stickers.Where(s => Has(c.S, c.Me, s))));
            r.Add("user/mis_figuritas_by_seccion/{id}", c => StickerList(c, c.S.StickersOfSection(c.ArgInt(0)).Where(s => Has(c.S, c.Me, s))));
            r.Add("user/todas_figus_para_pegar", c => StickerList(c, c.S.Stickers.Where(s => c.S.Held(c.Me, s.Id) > 0 && !c.S.Pasted(c.Me, s.Id))));
            r.Add("user/pegar_figurita/{id}", Pegar);
            r.Add("user/marcar_favorita/{id}", c => WithSticker(c, s =>
                Reply.Result("resultCode", c.Me.Favorites.Add(s.Id) ? "figurita.marcarOk" : "figurita.yaMarcada")));
            r.Add("user/desmarcar_favorita/{id}", c => WithSticker(c, s =>
                Reply.Result("resultCode", c.Me.Favorites.Remove(s.Id) ? "figurita.desmarcarOk" : "figurita.noMarcada")));
            r.Add("user/abrir_paquete", AbrirPaquete);
            r.Add("user/abrir_primer_paquete", AbrirPrimerPaquete);
            r.Add("user/comprar_paquetes/{n}", ComprarPaquetes);
        }

        static bool Has(GameState s, User u, Sticker st) { return s.Held(u, st.Id) > 0 || s.Pasted(u, st.Id); }

        static Reply WithSticker(Call c, Func<Sticker, Reply> then)
        {
            Sticker s = c.S.StickerById(c.ArgInt(0));
            return s == null ? Reply.Error("figuritas.doesntExist", 404) : then(s);
        }

        static Reply StickerList(Call c, IEnumerable<Sticker> stickers)
        {
            JsonArray a = new JsonArray();
            foreach (Sticker s in stickers) a.Add(c.S.StickerJson(s, c.Me));
            return Reply.Json(a);
        }

        static JsonObject AlbumJson(Album a)
        {
            return new JsonObject
            {
                ["description"] = a.Description, ["id"] = a.Id.ToString(), ["name-br"] = a.NameBr,
                ["name-es"] = a.NameEs, ["numero"] = a.Numero.ToString()
            };
        }

        /// <summary>A section with its progress for the user; string fields (SeccionesData, Current, Others).</summary>
        static JsonObject SectionJson(GameState s, User u, Section sec)
        {
            return new JsonObject
            {
                ["album"] = sec.Album.ToString(), ["completed_percentage"] = s.SectionPercent(u, sec.Id).ToString(),
                ["description"] = sec.Description, ["id"] = sec.Id.ToString(), ["image"] = "uploads/secciones/" + sec.Id + ".png",
                ["name"] = sec.NameEs, ["name-br"] = sec.NameBr, ["name-es"] = sec.NameEs, ["unblocked"] = GameState.Bool(sec.Unblocked)
            };
        }

        static Reply MisAlbumes(Call c)
        {
            GameState s = c.S;
            JsonArray a = new JsonArray();
            foreach (Album al in s.Albums)
            {
                List<Sticker> all = s.Stickers.Where(x => s.SectionOf(x).Album == al.Id).ToList();
                int pasted = all.Count(x => s.Pasted(c.Me, x.Id));
                a.Add(new JsonObject
                {
                    ["id"] = al.Id.ToString(), ["description"] = al.Description, ["numero"] = al.Numero.ToString(),
                    ["name-es"] = al.NameEs, ["name-br"] = al.NameBr, ["figuritasCount"] = all.Count.ToString(),
                    ["completed_percentage"] = (all.Count == 0 ? 0 : pasted * 100 / all.Count).ToString()
                });
            }
            return Reply.Json(a);
        }

        static Reply SeccionesByAlbum(Call c)
        {
            Album al = c.S.Albums.FirstOrDefault(x => x.Id == c.ArgInt(0));
            if (al == null) return Reply.Error("album.doesntExist", 404);
            JsonArray secs = new JsonArray();
            foreach (Section sec in c.S.Sections.Where(x => x.Album == al.Id).OrderBy(x => x.Numero))
                secs.Add(SectionJson(c.S, c.Me, sec));
            return Reply.Json(new JsonObject { ["secciones"] = secs, ["album"] = AlbumJson(al) });
        }

        static Reply SeccionAndOthers(Call c)
        {
            GameState s = c.S;
            Section sec = s.Sections.FirstOrDefault(x => x.Id == c.ArgInt(0));
            if (sec == null) return Reply.Error("seccion.doesntExist", 404);
            JsonObject current = SectionJson(s, c.Me, sec);
            JsonArray pages = new JsonArray();
            foreach (Page p in s.Pages.Where(p => p.Section == sec.Id).OrderBy(p => p.Number))
                pages.Add(new JsonObject
                {
                    ["backgroundImage"] = "uploads/paginas/" + p.Id + ".png", ["id"] = p.Id.ToString(),
                    ["number"] = p.Number.ToString(), ["seccion"] = sec.Id.ToString()
                });
            current["pages"] = pages;
            JsonArray others = new JsonArray();
            foreach (Section o in s.Sections.Where(x => x.Album == sec.Album && x.Id != sec.Id).OrderBy(x => x.Numero))
                others.Add(SectionJson(s, c.Me, o));
            return Reply.Json(new JsonObject { ["current"] = current, ["others"] = others });
        }

        static Reply InfoBySeccion(Call c)
        {
            GameState s = c.S;
            Section sec = s.Sections.FirstOrDefault(x => x.Id == c.ArgInt(0));
            if (sec == null) return Reply.Error("seccion.doesntExist", 404);
            List<Sticker> all = s.StickersOfSection(sec.Id).ToList();
            JsonObject seccion = SectionJson(s, c.Me, sec);
            seccion["unblocked"] = sec.Unblocked;
            return Reply.Json(new JsonObject
            {
                ["figuritasTotales"] = all.Count.ToString(), ["figuritasUser"] = all.Count(x => s.Pasted(c.Me, x.Id)).ToString(),
                ["porcentajeCompletado"] = s.SectionPercent(c.Me, sec.Id).ToString(), ["seccion"] = seccion
            });
        }

        static Reply AlbumBySeccion(Call c)
        {
            Section sec = c.S.Sections.FirstOrDefault(x => x.Id == c.ArgInt(0));
            if (sec == null) return Reply.Error("seccion.doesntExist", 404);
            return Reply.Json(AlbumJson(c.S.Albums.First(a => a.Id == sec.Album)));
        }

        static Reply SectionsOfAlbum(Call c, int album)
        {
            JsonArray a = new JsonArray();
            foreach (Section sec in c.S.Sections.Where(x => x.Album == album).OrderBy(x => x.Numero))
                a.Add(new JsonObject
                {
                    ["id"] = sec.Id, ["numero"] = sec.Numero, ["name-br"] = sec.NameBr, ["name-es"] = sec.NameEs,
                    ["description"] = sec.Description, ["figuritasCount"] = c.S.StickersOfSection(sec.Id).Count()
                });
            return Reply.Json(a);
        }

        /// <summary>A page and its stickers (AlbumFetch: every field a string).</summary>
        static Reply PaginaFetch(Call c)
        {
            GameState s = c.S;
            Page p = s.Pages.FirstOrDefault(x => x.Id == c.ArgInt(0));
            if (p == null) return Reply.Error("pagina.doesntExist", 404);
            Section sec = s.Sections.First(x => x.Id == p.Section);
            JsonArray figus = new JsonArray();
            foreach (Sticker st in s.Stickers.Where(x => x.Page == p.Id).OrderBy(x => x.Number))
            {
                int slot = figus.Count;
                figus.Add(new JsonObject
                {
                    ["album"] = sec.Album.ToString(), ["columns"] = "1", ["comments"] = s.CommentCount(st.Id).ToString(),
                    ["figuritaEspecial"] = "0", ["figuritaEspecialOrder"] = "0", ["id"] = st.Id.ToString(),
                    ["image"] = GameState.Image(st), ["likes"] = s.Likes(st.Id).ToString(), ["number"] = st.Number.ToString(),
                    ["pagina"] = p.Id.ToString(), ["pegada"] = GameState.Bool(s.Pasted(c.Me, st.Id)),
                    ["posX"] = (slot % 2).ToString(), ["posY"] = (slot / 2).ToString(), ["probability"] = st.Rarity.ToString(),
                    ["rows"] = "1", ["seccion"] = sec.Id.ToString()
                });
            }
            return Reply.Json(new JsonObject
            {
                ["pagina"] = new JsonObject { ["id"] = p.Id.ToString(), ["image"] = "uploads/paginas/" + p.Id + ".png", ["number"] = p.Number.ToString() },
                ["figuritas"] = figus
            });
        }

        static Reply FetchComments(Call c)
        {
            JsonArray a = new JsonArray();
            foreach (Comment m in c.S.Comments.Where(x => x.Sticker == c.ArgInt(0)).OrderBy(x => x.Id))
            {
                User u = c.S.UserById(m.Author);
                a.Add(new JsonObject
                {
                    ["id"] = m.Id, ["message"] = m.Message,
                    ["author"] = new JsonObject { ["id"] = u.Id, ["username"] = u.Username, ["gender"] = u.Gender ?? "", ["email"] = u.Email ?? "", ["image"] = u.Image }
                });
            }
            return Reply.Json(a);
        }

        static Reply AddComment(Call c)
        {
            Sticker s = c.S.StickerById(c.FInt("figuritaId"));
            string message = c.F("message");
            if (s == null) return Reply.Error("figuritas.doesntExist", 404);
            if (string.IsNullOrWhiteSpace(message)) return Reply.Error("comments.empty");
            Comment m = new Comment { Id = c.S.NextId(c.S.Comments, x => x.Id), Sticker = s.Id, Author = c.Me.Id, Message = message };
            c.S.Comments.Add(m);
            return Reply.Json(new JsonObject { ["result"] = "OK", ["id"] = m.Id });
        }

        static Reply FetchByCategory(Call c)
        {
            GameState s = c.S;
            User me = c.Me;
            List<User> friends = me.Friends.Select(s.UserById).Where(f => f != null).ToList();
            Func<Sticker, bool> filter;
            switch (c.Arg(0).ToLowerInvariant())
            {
                case "todas": filter = x => Has(s, me, x); break;
                case "pegadas": filter = x => s.Pasted(me, x.Id); break;
                case "faltantes": filter = x => s.Missing(me, x.Id); break;
                case "repetidas": filter = x => s.Held(me, x.Id) >= (s.Pasted(me, x.Id) ? 1 : 2); break;
                case "favoritas": filter = x => me.Favorites.Contains(x.Id); break;
                case "faltantesdesafiables":
                case "faltantesintercambiables": filter = x => s.Missing(me, x.Id) && friends.Any(f => s.Free(f, x.Id) > 0); break;
                // Any other category is a part of the album by its section's name (personajes, ...).
                default: filter = x => Has(s, me, x) && s.SectionOf(x).NameEs.Replace(" ", "").ToLowerInvariant() == c.Arg(0).ToLowerInvariant(); break;
            }
            return StickerList(c, s.Stickers.Where(filter).OrderBy(x => x.Number));
        }

        static Reply Pegar(Call c)
        {
            GameState s = c.S;
            User me = c.Me;
            Sticker st = s.StickerById(c.ArgInt(0));
            if (st == null) return Reply.Error("figuritas.doesntExist", 404);
            if (s.Pasted(me, st.Id)) return Reply.Result("resultCode", "figurita.yaPegada");
            if (s.Held(me, st.Id) == 0) return Reply.Result("resultCode", "figurita.noDisponible");
            if (s.Free(me, st.Id) <= 0)
                return Reply.Error(s.LockedByChallenges(me, st.Id) > 0 ? "figurita.lockedByDesafios" : "figurita.lockedByIntercambios");
            Owned o = me.Own(st.Id);
            o.Count--;
            o.Pasted = true;
            me.StickersPegados++;
            me.Points += 2;
            return Reply.Json(new JsonObject { ["resultCode"] = "figurita.pegadaOk", ["figurita"] = s.StickerJson(st, me) });
        }

        /// <summary>Stickers drawn by rarity: common ones come more often.</summary>
        static List<Sticker> Draw(GameState s, int n)
        {
            int[] weight = { 60, 25, 10, 5 };
            int total = s.Stickers.Sum(x => weight[x.Rarity]);
            List<Sticker> drawn = new List<Sticker>();
            for (int i = 0; i < n; i++)
            {
                int roll = s.Rng.Next(total);
                foreach (Sticker x in s.Stickers)
                {
                    roll -= weight[x.Rarity];
                    if (roll < 0) { drawn.Add(x); break; }
                }
            }
            return drawn;
        }

        /// <summary>Adds the stickers to the user; the reply's values are strings, read both by
        /// SimpleJSON and by JsonUtility (the first pack).</summary>
        static Reply GivePack(GameState s, User me, List<Sticker> stickers)
        {
            string[] frames = { "blanco", "bronce", "plata", "oro" };
            JsonArray a = new JsonArray();
            foreach (Sticker x in stickers)
            {
                me.Own(x.Id).Count++;
                a.Add(new JsonObject
                {
                    ["id"] = x.Id.ToString(), ["number"] = x.Number.ToString(), ["image"] = GameState.Image(x),
                    ["name-es"] = x.NameEs, ["name-br"] = x.NameBr, ["probability"] = x.Rarity.ToString(), ["frame"] = frames[x.Rarity]
                });
            }
            me.PaquetesAbiertos++;
            me.Points += 1;
            return Reply.Json(new JsonObject { ["resultCode"] = "paquete.abiertoOk", ["paquetes"] = me.Packs, ["figuritas"] = a });
        }

        static Reply AbrirPaquete(Call c)
        {
            if (c.Me.Packs <= 0) return Reply.Error("paquete.noTienePaquetes");
            c.Me.Packs--;
            return GivePack(c.S, c.Me, Draw(c.S, 5));
        }

        /// <summary>The registration pack: always the same five stickers, once per user.</summary>
        static Reply AbrirPrimerPaquete(Call c)
        {
            if (c.Me.FirstPackOpened) return Reply.Error("paquete.primerPaqueteYaAbierto");
            c.Me.FirstPackOpened = true;
            return GivePack(c.S, c.Me, c.S.Settings.FirstPack.Select(c.S.StickerById).ToList());
        }

        static Reply ComprarPaquetes(Call c)
        {
            int n = c.ArgInt(0);
            if (n <= 0) return Reply.Error("paquete.cantidadInvalida");
            int cost = n * c.S.Settings.PackPrice;
            if (c.Me.Credits < cost) return Reply.Error("paquete.creditosInsuficientes");
            c.Me.Credits -= cost;
            c.Me.Packs += n;
            return Reply.Json(new JsonObject { ["resultCode"] = "paquete.compraOk", ["paquetes"] = c.Me.Packs, ["credits"] = c.Me.Credits });
        }
    }
}
