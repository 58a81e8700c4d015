using System.Linq;
using System.Text;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests
{
    /// <summary>A test that plays through the player's skeletons and commands.</summary>
    public abstract class PlayerTest : GameTest
    {
        protected readonly Session session;

        protected PlayerTest()
        {
            session = new Session(server.Url, dataPath);
        }

        /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
        protected string Do(params string[] lines)
        {
            var sb = new StringBuilder();
            foreach (var line in lines) sb.Append(session.Execute(line));
            return sb.ToString();
        }

        /// <summary>Starts the game and logs in through the form, as a new user of the device would.</summary>
        protected string LogIn(string user, string pass)
        {
            session.Boot();
            return TypeLogIn(user, pass);
        }

        /// <summary>Logs out (through the InterfaceActions on holder) and in again through the form.</summary>
        protected string LogInAgainAs(string user, string pass, string holder = "Canvas")
        {
            return Do("call " + holder + " InterfaceActions.DoLogOut") + TypeLogIn(user, pass);
        }

        /// <summary>Logs in through the form that LogIn shows.</summary>
        protected string TypeLogIn(string user, string pass)
        {
            return Do("set InputUser " + user, "set InputPass " + pass,
                "call Managger Loader.SaveUser", "call Managger Loader.GoToLoader", "wait 5");
        }

        protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

        /// <summary>The text of the active Text at this path (or path end).</summary>
        protected static string Text(string path)
        {
            return Session.Texts().Where(t => t.Key == path || t.Key.EndsWith("/" + path)).Select(t => t.Value).FirstOrDefault();
        }

        protected static bool Active(string name) { return GameObject.Find(name) != null; }

        protected GameServer.User ServerUser(string name)
        {
            return server.State.Users.First(u => u.Username == name);
        }
    }
}
