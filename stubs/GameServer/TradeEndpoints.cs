// Stand-in for the game's server (trades): proposing a swap for a friend's sticker, the sent and
// received lists, accepting with a sticker of the proposer's (both copies move) or rejecting.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class TradeEndpoints
    {
        public static void Map(Routes r)
        {
            r.Add("intercambios/allIEnviados/{page}", c => List(c, true));
            r.Add("intercambios/allIRecibidos/{page}", c => List(c, false));
            r.Add("intercambios/proponer", Proponer);
            r.Add("intercambios/aceptar", Aceptar);
            r.Add("intercambios/cancelar", Cancelar);
        }

        static string[] statusText = { "PENDIENTE", "ACEPTADO", "RECHAZADO", "VENCIDO" };

        /// <summary>IntercambiosData: the other side's card only, every value a string.</summary>
        static JsonObject TradeJson(GameState s, User me, Trade t, bool sent)
        {
            JsonObject o = new JsonObject
            {
                ["intercambioId"] = t.Id.ToString(), ["createdAt"] = t.Created.ToString("yyyy-MM-ddTHH:mm:ss"),
                ["status"] = t.Status.ToString(), ["statusDescription"] = statusText[t.Status],
                ["figuritaSolicitadoId"] = t.FiguritaSolicitado.ToString(), ["solicitadoId"] = t.Solicitado.ToString(),
                ["solicitanteBasicData"] = sent ? new JsonObject() : s.Basic(s.UserById(t.Solicitante)),
                ["solicitadoBasicData"] = sent ? s.Basic(s.UserById(t.Solicitado)) : new JsonObject(),
                ["figuritaSolicitadoData"] = s.StickerStrings(s.StickerById(t.FiguritaSolicitado), me),
                ["figuritaSolicitanteData"] = t.FiguritaSolicitante == null ? new JsonObject() : s.StickerStrings(s.StickerById(t.FiguritaSolicitante.Value), me)
            };
            if (!sent) o["solicitanteId"] = t.Solicitante.ToString();
            return o;
        }

        static Reply List(Call c, bool sent)
        {
            JsonArray data = new JsonArray();
            foreach (Trade t in c.S.Trades.Where(t => sent ? t.Solicitante == c.Me.Id : t.Solicitado == c.Me.Id).OrderByDescending(t => t.Created))
                data.Add(TradeJson(c.S, c.Me, t, sent));
            return Reply.Json(new JsonObject { ["currentPageNumber"] = "1", ["totalCount"] = data.Count.ToString(), ["data"] = data });
        }

        static Reply Proponer(Call c)
        {
            GameState s = c.S;
            User me = c.Me;
            User other = s.UserById(c.FInt("solicitado"));
            Sticker st = s.StickerById(c.FInt("figurita"));
            if (other == null || st == null || other == me) return Reply.Error("error.intercambioNotExists");
            if (s.Trades.Any(t => t.Status == 0 && t.Solicitante == me.Id && t.Solicitado == other.Id && t.FiguritaSolicitado == st.Id))
                return Reply.Error("desafios.desafioYaIniciado");
            if (s.Free(other, st.Id) <= 0) return Reply.Error("error.figuritaNoDisponible");
            if (!me.Premium && me.IntercambiosExtras <= 0) return Reply.Error("error.notRemainingSwaps");
            if (!me.Premium) me.IntercambiosExtras--;
            Trade trade = new Trade
            {
                Id = s.NextId(s.Trades, x => x.Id), Solicitante = me.Id, Solicitado = other.Id, FiguritaSolicitado = st.Id, Created = s.Now()
            };
            s.Trades.Add(trade);
            s.Notify(other, "notifications.youReceivedASwapProposal", "notifications.intercambios", null, trade.Id, me.Id, st.Id);
            return Reply.Json(new JsonObject { ["result"] = "OK", ["intercambio"] = trade.Id });
        }

        static Trade Find(Call c, out Reply error)
        {
            Trade t = c.S.Trades.FirstOrDefault(x => x.Id == c.FInt("intercambio_id"));
            error = null;
            if (t == null) error = Reply.Error("error.intercambioNotExists");
            else if (t.Solicitado != c.Me.Id && t.Solicitante != c.Me.Id) error = Reply.Error("error.intercambioNotBelongsToUser");
            else if (t.Status != 0) error = Reply.Error("error.intercambioClosed");
            return t;
        }

        static JsonObject Brief(Sticker st)
        {
            return new JsonObject
            {
                ["id"] = st.Id.ToString(), ["image"] = GameState.Image(st), ["number"] = st.Number.ToString(), ["probability"] = st.Rarity.ToString()
            };
        }

        /// <summary>The requested user gives the asked sticker and gets one of the proposer's.</summary>
        static Reply Aceptar(Call c)
        {
            GameState s = c.S;
            Reply error;
            Trade t = Find(c, out error);
            if (error != null) return error;
            if (t.Solicitado != c.Me.Id) return Reply.Error("error.intercambioNotBelongsToUser");
            User other = s.UserById(t.Solicitante);
            Sticker mine = s.StickerById(t.FiguritaSolicitado);
            Sticker theirs = s.StickerById(c.FInt("figurita"));
            if (theirs == null || s.Free(other, theirs.Id) <= 0) return Reply.Error("error.figuritaNoDisponible");
            if (s.Held(c.Me, mine.Id) <= 0) return Reply.Error("error.figuritaNoDisponible");
            s.Give(c.Me, other, mine.Id);
            s.Give(other, c.Me, theirs.Id);
            t.FiguritaSolicitante = theirs.Id;
            t.Status = 1;
            foreach (User u in new[] { c.Me, other })
            {
                u.IntercambiosHechos++;
                u.Points += 3;
            }
            s.Notify(other, "notifications.swapDone", "notifications.intercambios", null, t.Id, c.Me.Id, mine.Id);
            return Reply.Json(new JsonObject { ["miNuevaFigu"] = Brief(theirs), ["nuevaFiguRival"] = Brief(mine) });
        }

        static Reply Cancelar(Call c)
        {
            Reply error;
            Trade t = Find(c, out error);
            if (error != null) return error;
            t.Status = 2;
            return Reply.Ok();
        }
    }
}
