using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Issue 3: the project's data classes, filled by the code that reads the server's replies.
    public class DataTests : PlayerTest
    {
        [Fact]
        public void TheSentTradesReplyFillsIntercambiosData()
        {
            LogIn("ana", "ana123");
            var sent = server.State.Trades.First(t => t.Solicitante == ServerUser("ana").Id);

            Intercambios.IntercambiosEnviados(true);
            PlayerLoop.RunSeconds(1);

            var trade = Intercambios.enviadoDictionary[0];
            Assert.Equal(sent.Id.ToString(), trade.intercambioId);
            Assert.Equal(server.State.Users.First(u => u.Id == sent.Solicitado).Username, trade.solicitadoBasicData.username);
            Assert.Equal(sent.FiguritaSolicitado.ToString(), trade.figuritaSolicitadoData.id);
        }
    }
}
