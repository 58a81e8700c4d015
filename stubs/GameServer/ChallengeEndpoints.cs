// Stand-in for the game's server (challenges): a challenger asks for a friend's sticker, the
// challenged side bets one of the challenger's and answers four questions first, then the
// challenger answers the same ones; more right answers wins (a tie goes to the challenged side)
// and the loser's bet sticker moves to the winner.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class ChallengeEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("desafios/allDEnviados/{page}", c => List(c, true));
            r.Add("desafios/allDRecibidos/{page}", c => List(c, false));
            r.Add("desafios/iniciar", c => Iniciar(c, c.S.UserById(c.FInt("desafiado")), "desafios.desafiadoFiguritaNoDisponible"));
            r.Add("desafios/iniciarByEmail", IniciarByEmail);
            r.Add("desafios/rechazar/{id}", Rechazar);
            r.Add("desafios/fetchFiguritasFromDesafiante/{id}", FiguritasFromDesafiante);
            r.Add("desafios/aceptar", Aceptar);
            r.Add("desafios/getPreguntasForDesafiante/{id}", PreguntasForDesafiante);
            r.Add("desafios/fetchDesafioData/{id}", FetchDesafioData);
            r.Add("desafios/responder", Responder);
            r.Add("desafios/cancelar_desafio/{id}", Cancelar);
        }

        /// <summary>DesafiosData: the other side's card only (the client tells sent from received by
        /// desafianteId), every value a string.</summary>
        static JsonObject ChallengeJson(GameState s, User me, Challenge ch, bool sent)
        {
            JsonObject o = new JsonObject
            {
                ["createdAt"] = ch.Created.ToString("yyyy-MM-ddTHH:mm:ss"), ["desafiadoId"] = ch.Desafiado.ToString(),
                ["desafioId"] = ch.Id.ToString(), ["figuritaDesafiadoId"] = ch.FiguritaDesafiado.ToString(),
                ["status"] = ch.Status.ToString(), ["statusDescription"] = ch.StatusDescription,
                ["ganado"] = GameState.Bool(ch.Ganador == me.Id), ["perdido"] = GameState.Bool(ch.Ganador != null && ch.Ganador != me.Id),
                ["terminado"] = GameState.Bool(ch.Status >= 3),
                ["desafiadoBasicData"] = sent ? s.Basic(s.UserById(ch.Desafiado)) : new JsonObject(),
                ["desafianteBasicData"] = sent ? new JsonObject() : s.Basic(s.UserById(ch.Desafiante)),
                ["figuritaDesafiadoData"] = s.StickerStrings(s.StickerById(ch.FiguritaDesafiado), me),
                ["figuritaDesafianteData"] = ch.FiguritaDesafiante == null ? new JsonObject() : s.StickerStrings(s.StickerById(ch.FiguritaDesafiante.Value), me)
            };
            if (ch.Ganador != null) o["ganadorId"] = ch.Ganador.ToString();
            if (!sent) o["desafianteId"] = ch.Desafiante.ToString();
            return o;
        }

        static Reply List(Call c, bool sent)
        {
            JsonArray data = new JsonArray();
            foreach (Challenge ch in c.S.Challenges.Where(x => sent ? x.Desafiante == c.Me.Id : x.Desafiado == c.Me.Id).OrderByDescending(x => x.Created))
                data.Add(ChallengeJson(c.S, c.Me, ch, sent));
            return Reply.Json(new JsonObject { ["currentPageNumber"] = "1", ["totalCount"] = data.Count.ToString(), ["data"] = data });
        }

        static Reply Iniciar(Call c, User other, string missingCode)
        {
            GameState s = c.S;
            User me = c.Me;
            Sticker st = s.StickerById(c.FInt("figurita"));
            if (other == null || other == me || st == null) return Reply.Error("desafios.userCanNotIniciarDesafio");
            if (s.Challenges.Any(x => x.Status <= 2 && x.Desafiante == me.Id && x.Desafiado == other.Id && x.FiguritaDesafiado == st.Id))
                return Reply.Error("desafios.desafioYaIniciado");
            if (!s.Stickers.Any(x => s.Free(other, x.Id) > 0)) return Reply.Error("desafios.desafiadoNoTieneFiguritas");
            if (s.Free(other, st.Id) <= 0) return Reply.Error(missingCode);
            if (!s.Stickers.Any(x => s.Free(me, x.Id) > 0)) return Reply.Error("figuritas.userHasNotFiguritas");
            Challenge ch = new Challenge
            {
                Id = s.NextId(s.Challenges, x => x.Id), Desafiante = me.Id, Desafiado = other.Id, FiguritaDesafiado = st.Id,
                Created = s.Now(), StatusDescription = GameState.StatusText(0)
            };
            s.Challenges.Add(ch);
            me.DesafiosEnviados++;
            s.Notify(other, "notifications.fuisteDesafiado", "notifications.desafios", ch.Id);
            return Reply.Json(new JsonObject { ["result"] = "OK", ["desafio"] = ch.Id });
        }

        static Reply IniciarByEmail(Call c)
        {
            string email = c.F("email") ?? "";
            User other = c.S.Users.FirstOrDefault(u => string.Equals(u.Email, email, System.StringComparison.OrdinalIgnoreCase));
            if (other == null) return Reply.Error("desafios.emailDoesNotExistsWillSendAnEmail");
            return Iniciar(c, other, "figuritas.userHasNotFigurita");
        }

        static Challenge Find(Call c, int id, out Reply error)
        {
            Challenge ch = c.S.Challenges.FirstOrDefault(x => x.Id == id);
            error = null;
            if (ch == null) error = Reply.Error("desafios.doesntExist");
            else if (ch.Desafiado != c.Me.Id && ch.Desafiante != c.Me.Id) error = Reply.Error("desafios.isNotMine");
            return ch;
        }

        static Reply Rechazar(Call c)
        {
            Reply error;
            Challenge ch = Find(c, c.ArgInt(0), out error);
            if (error != null) return error;
            if (ch.Desafiado != c.Me.Id) return Reply.Error("desafios.isNotMine");
            if (ch.Status != 0) return Reply.Error("desafios.isNotPending");
            SetStatus(ch, 9);
            c.S.Notify(c.S.UserById(ch.Desafiante), "notifications.desafiadoRechazoDesafio", "notifications.desafios", ch.Id);
            return Reply.Ok();
        }

        /// <summary>The challenger's free stickers, for the challenged side to pick its prize.</summary>
        static Reply FiguritasFromDesafiante(Call c)
        {
            Reply error;
            Challenge ch = Find(c, c.ArgInt(0), out error);
            if (error != null) return error;
            User challenger = c.S.UserById(ch.Desafiante);
            JsonArray a = new JsonArray();
            foreach (Sticker st in c.S.Stickers.Where(x => c.S.Free(challenger, x.Id) > 0).OrderBy(x => x.Number))
                a.Add(c.S.StickerJson(st, c.Me));
            return Reply.Json(a);
        }

        static JsonObject Side(GameState s, User u, int? sticker)
        {
            JsonObject figurita = new JsonObject();
            if (sticker != null)
            {
                Sticker st = s.StickerById(sticker.Value);
                figurita = new JsonObject
                {
                    ["id"] = st.Id.ToString(), ["image"] = GameState.Image(st), ["number"] = st.Number.ToString(),
                    ["pagina"] = st.Page.ToString(), ["seccion"] = s.SectionOf(st).Id.ToString()
                };
            }
            return new JsonObject { ["id"] = u.Id.ToString(), ["username"] = u.Username, ["avatar"] = u.Image, ["gender"] = u.Gender ?? "", ["figurita"] = figurita };
        }

        /// <summary>AceptarResponceDesafio: both sides and the four questions (no answers).</summary>
        static Reply Questions(GameState s, Challenge ch, User me)
        {
            bool challenged = ch.Desafiado == me.Id;
            User other = s.UserById(challenged ? ch.Desafiante : ch.Desafiado);
            JsonArray preguntas = new JsonArray();
            foreach (int id in ch.Questions)
            {
                Question q = s.Questions.First(x => x.Id == id);
                JsonArray opciones = new JsonArray();
                for (int i = 0; i < q.OptionsEs.Length; i++)
                    opciones.Add(new JsonObject { ["enunciado-br"] = q.OptionsBr[i], ["enunciado-es"] = q.OptionsEs[i] });
                preguntas.Add(new JsonObject
                {
                    ["id"] = q.Id.ToString(), ["mediaFile"] = q.MediaFile ?? "", ["mediaType"] = q.MediaType,
                    ["pregunta-br"] = q.Br, ["pregunta-es"] = q.Es, ["opciones"] = opciones
                });
            }
            return Reply.Json(new JsonObject
            {
                ["accepted"] = GameState.Bool(ch.Agreed), ["desafio"] = new JsonObject { ["id"] = ch.Id.ToString() },
                ["contrincante"] = Side(s, other, challenged ? ch.FiguritaDesafiante : ch.FiguritaDesafiado),
                ["currentUser"] = Side(s, me, challenged ? ch.FiguritaDesafiado : ch.FiguritaDesafiante),
                ["preguntas"] = preguntas
            });
        }

        static Reply Aceptar(Call c)
        {
            GameState s = c.S;
            Reply error;
            Challenge ch = Find(c, c.FInt("desafio"), out error);
            if (error != null) return error;
            if (ch.Desafiado != c.Me.Id) return Reply.Error("desafios.isNotMine");
            if (ch.Status != 0) return Reply.Error("desafios.isNotPending");
            Sticker bet = s.StickerById(c.FInt("figurita"));
            User challenger = s.UserById(ch.Desafiante);
            if (bet == null || s.Free(challenger, bet.Id) <= 0) return Reply.Error("desafios.userDoesntHaveFigurita");
            ch.FiguritaDesafiante = bet.Id;
            ch.Agreed = true;
            List<int> pool = s.Questions.Select(q => q.Id).ToList();
            ch.Questions = new int[4];
            for (int i = 0; i < 4; i++)
            {
                int k = s.Rng.Next(pool.Count);
                ch.Questions[i] = pool[k];
                pool.RemoveAt(k);
            }
            SetStatus(ch, 1);
            s.Notify(challenger, "notifications.aceptoDesafio", "notifications.desafios", ch.Id);
            return Questions(s, ch, c.Me);
        }

        static Reply PreguntasForDesafiante(Call c)
        {
            Reply error;
            Challenge ch = Find(c, c.ArgInt(0), out error);
            if (error != null) return error;
            if (ch.Desafiante != c.Me.Id) return Reply.Error("desafios.isNotMine");
            if (ch.Status != 2) return Reply.Error("desafios.isNotPending");
            return Questions(c.S, ch, c.Me);
        }

        static JsonObject Person(User u)
        {
            return new JsonObject { ["id"] = u.Id.ToString(), ["username"] = u.Username, ["avatar"] = u.Image, ["gender"] = u.Gender ?? "" };
        }

        static JsonObject Card(GameState s, int? id, User viewer)
        {
            if (id == null) return new JsonObject();
            Sticker st = s.StickerById(id.Value);
            return new JsonObject
            {
                ["id"] = st.Id.ToString(), ["number"] = st.Number.ToString(), ["image"] = GameState.Image(st),
                ["likes"] = s.Likes(st.Id).ToString(), ["comments"] = s.CommentCount(st.Id).ToString(),
                ["favorite"] = GameState.Bool(viewer.Favorites.Contains(st.Id))
            };
        }

        static Reply FetchDesafioData(Call c)
        {
            GameState s = c.S;
            Reply error;
            Challenge ch = Find(c, c.ArgInt(0), out error);
            if (error != null) return error;
            return Reply.Json(new JsonObject
            {
                ["id"] = ch.Id.ToString(), ["status"] = ch.Status.ToString(), ["desafiado_agree_to_play"] = GameState.Bool(ch.Agreed),
                ["desafiado"] = Person(s.UserById(ch.Desafiado)), ["desafiante"] = Person(s.UserById(ch.Desafiante)),
                ["figurita_desafiado"] = Card(s, ch.FiguritaDesafiado, c.Me), ["figurita_desafiante"] = Card(s, ch.FiguritaDesafiante, c.Me)
            });
        }

        static void SetStatus(Challenge ch, int status)
        {
            ch.Status = status;
            ch.StatusDescription = GameState.StatusText(status);
        }

        /// <summary>Ends the challenge: the loser's bet sticker goes to the winner.</summary>
        static void Finish(GameState s, Challenge ch, int status, int winnerId)
        {
            User winner = s.UserById(winnerId);
            User loser = s.UserById(winnerId == ch.Desafiante ? ch.Desafiado : ch.Desafiante);
            int prize = winnerId == ch.Desafiante ? ch.FiguritaDesafiado : ch.FiguritaDesafiante.Value;
            SetStatus(ch, status);
            ch.Ganador = winnerId;
            if (s.Held(loser, prize) > 0) s.Give(loser, winner, prize);
            winner.DesafiosGanados++;
            winner.Points += 5;
            loser.Points += 1;
            s.Notify(winner, "notifications.desafioGanado", "notifications.desafios", ch.Id);
            s.Notify(loser, "notifications.desafioPerdido", "notifications.desafios", ch.Id);
        }

        static Reply Responder(Call c)
        {
            GameState s = c.S;
            Reply error;
            Challenge ch = Find(c, c.FInt("desafio"), out error);
            if (error != null) return error;
            int score = 0;
            for (int i = 1; i <= 4; i++)
            {
                Question q = s.Questions.FirstOrDefault(x => x.Id == c.FInt("id_" + i));
                if (q != null && ch.Questions != null && ch.Questions.Contains(q.Id) && c.F("respuesta_" + i) == q.Correct.ToString())
                    score++;
            }
            JsonObject reply = new JsonObject { ["ganador"] = "", ["perdedor"] = "", ["ganaste"] = "false", ["perdiste"] = "false" };
            if (ch.Desafiado == c.Me.Id && ch.Status == 1)
            {
                ch.ScoreDesafiado = score;
                SetStatus(ch, 2);
                s.Notify(s.UserById(ch.Desafiante), "notifications.desafioPendienteDeRespuestaDesafiante", "notifications.desafios", ch.Id);
                reply["message"] = "desafios.respuestasGuardadas";
            }
            else if (ch.Desafiante == c.Me.Id && ch.Status == 2)
            {
                ch.ScoreDesafiante = score;
                int winner = score > (ch.ScoreDesafiado ?? 0) ? ch.Desafiante : ch.Desafiado;
                Finish(s, ch, 3, winner);
                reply["ganador"] = winner.ToString();
                reply["perdedor"] = (winner == ch.Desafiante ? ch.Desafiado : ch.Desafiante).ToString();
                reply["ganaste"] = GameState.Bool(winner == c.Me.Id);
                reply["perdiste"] = GameState.Bool(winner != c.Me.Id);
                reply["message"] = "desafios.finalizado";
            }
            else return Reply.Error("desafios.isNotPending");
            reply["correctas"] = score.ToString();
            return Reply.Json(reply);
        }

        /// <summary>Quitting while answering gives the win to the other side.</summary>
        static Reply Cancelar(Call c)
        {
            Reply error;
            Challenge ch = Find(c, c.ArgInt(0), out error);
            if (error != null) return error;
            if (ch.Desafiado == c.Me.Id && ch.Status == 1) Finish(c.S, ch, 11, ch.Desafiante);
            else if (ch.Desafiante == c.Me.Id && ch.Status == 2) Finish(c.S, ch, 13, ch.Desafiado);
            else return Reply.Error("desafios.isNotPending");
            return Reply.Ok();
        }
    }
}
