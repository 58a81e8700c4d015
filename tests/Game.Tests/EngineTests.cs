using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests : GameTest
    {
        [Fact]
        public void StartRunsACoroutineWhoseWwwCallbackFillsTheCountries()
        {
            var managger = new GameObject("Managger");
            var check = managger.AddComponent<CheckForCountry>();

            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();

            var expected = server.State.Countries.Select(c => c.Name).OrderBy(n => n).ToArray();
            Assert.NotEmpty(expected);
            Assert.Equal(expected, check.myCountry.Select(c => c.name).ToArray());
        }
    }
}
