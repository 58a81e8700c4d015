// Stand-in for the game's server (trivia): a round of four questions from the user's daily
// allowance; three right answers win the prize, which is saved as credits or changed by the
// roulette first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class TriviaEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("trivias/iniciar", Iniciar);
            r.Add("trivias/responder/{id}", Responder);
            r.Add("trivias/guardarCreditos/{id}", c => WithTrivia(c, "ganada", "trivia.statusNotValidForThisAction", t =>
            {
                c.Me.Credits += t.Prize;
                t.Status = "guardada";
                return Reply.Json(new JsonObject { ["result"] = "OK", ["credits"] = c.Me.Credits });
            }));
            r.Add("trivias/roulette/{id}", c => WithTrivia(c, "ganada", "trivia.notValidToPlayRoulette", t =>
            {
                JsonArray a = new JsonArray();
                foreach (RouletteSlot s in c.S.Roulette)
                    a.Add(new JsonObject { ["color"] = s.Color, ["id"] = s.Id, ["image"] = "uploads/ruleta/" + s.Id + ".png" });
                return Reply.Json(a);
            }));
            r.Add("trivias/rouletteResult/{id}", c => WithTrivia(c, "ganada", "trivia.notValidToPlayRoulette", t => Roulette(c, t)));
            r.Add("trivias/tiempoAgotado/{id}", c => WithTrivia(c, "jugando", "trivia.statusNotValidForThisAction", t => { t.Status = "agotada"; return Reply.Ok(); }));
            r.Add("trivias/forzarAbandono/{id}", c => WithTrivia(c, "jugando", "trivia.statusNotValidForThisAction", t => { t.Status = "abandonada"; return Reply.Ok(); }));
        }

        static Reply WithTrivia(Call c, string status, string error, Func<Trivia, Reply> then)
        {
            Trivia t = c.S.Trivias.FirstOrDefault(x => x.Id == c.ArgInt(0) && x.User == c.Me.Id);
            if (t == null) return Reply.Error("trivia.doesntExist");
            return t.Status == status ? then(t) : Reply.Error(error);
        }

        /// <summary>Round ids never repeat within a process, as the real server's never repeat:
        /// the game keeps its started rounds in a static table keyed by id.</summary>
        static int lastTriviaId;

        static Reply Iniciar(Call c)
        {
            GameState s = c.S;
            if (c.Me.TriviasRestantes <= 0) return Reply.Error("trivia.noTriviasRestantes");
            c.Me.TriviasRestantes--;
            List<int> pool = s.Questions.Select(q => q.Id).ToList();
            Trivia t = new Trivia { Id = System.Threading.Interlocked.Increment(ref lastTriviaId), User = c.Me.Id, Prize = s.Settings.TriviaPrize, Status = "jugando", Questions = new int[4] };
            for (int i = 0; i < 4; i++)
            {
                int k = s.Rng.Next(pool.Count);
                t.Questions[i] = pool[k];
                pool.RemoveAt(k);
            }
            s.Trivias.Add(t);
            JsonArray preguntas = new JsonArray();
            foreach (int id in t.Questions)
            {
                Question q = s.Questions.First(x => x.Id == id);
                JsonArray opciones = new JsonArray();
                for (int i = 0; i < q.OptionsEs.Length; i++)
                    opciones.Add(new JsonObject { ["enunciado-br"] = q.OptionsBr[i], ["enunciado-es"] = q.OptionsEs[i] });
                preguntas.Add(new JsonObject
                {
                    ["id"] = q.Id.ToString(), ["mediaType"] = q.MediaType, ["mediaFile"] = q.MediaFile ?? "",
                    ["pregunta-br"] = q.Br, ["pregunta-es"] = q.Es, ["opciones"] = opciones
                });
            }
            return Reply.Json(new JsonObject { ["trivia"] = t.Id, ["preguntas"] = preguntas });
        }

        static Reply Responder(Call c)
        {
            return WithTrivia(c, "jugando", "trivia.statusNotValidForThisAction", t =>
            {
                int correct = 0;
                for (int i = 1; i <= 4; i++)
                {
                    Question q = c.S.Questions.FirstOrDefault(x => x.Id == c.FInt("id_" + i));
                    if (q != null && t.Questions.Contains(q.Id) && c.F("respuesta_" + i) == q.Correct.ToString()) correct++;
                }
                t.Correct = correct;
                bool won = correct >= 3;
                t.Status = won ? "ganada" : "perdida";
                if (won)
                {
                    c.Me.TriviasGanadas++;
                    c.Me.Points += 3;
                }
                // The client counts any reply containing "true" as a win.
                return Reply.Json(new JsonObject { ["trivia"] = t.Id, ["correctas"] = correct, ["ganada"] = won, ["creditos"] = won ? t.Prize : 0 });
            });
        }

        static Reply Roulette(Call c, Trivia t)
        {
            RouletteSlot slot = c.S.Roulette.FirstOrDefault(x => x.Id == c.F("optionId"));
            if (slot == null) return Reply.Error("roulette.optionDoesntExist");
            string message;
            switch (slot.Effect)
            {
                case "suma": t.Prize += slot.Value; message = "roulette.sumaCreditos"; break;
                case "resta": t.Prize = Math.Max(0, t.Prize - slot.Value); message = "roulette.restaCreditos"; break;
                case "multiplica": t.Prize *= slot.Value; message = "roulette.multiplicaCreditos"; break;
                case "divide": t.Prize /= slot.Value; message = "roulette.divideCreditos"; break;
                default: c.Me.Packs += slot.Value; message = "roulette.ganaPaquete"; break;
            }
            c.Me.Credits += t.Prize;
            t.Status = "ruleta";
            return Reply.Json(new JsonObject { ["message"] = message, ["credits"] = t.Prize, ["paquetes"] = c.Me.Packs });
        }
    }
}
