// Stand-in for the game's server (the host): starts the in-memory server on 127.0.0.1, either
// in-process for the player and the tests (ServerHost.Start) or alone (Program.Main with --urls).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public sealed class ServerHost
    {
        readonly WebApplication app;

        /// <summary>The server's own state, fresh from the seed file; tests read and change it.</summary>
        public GameState State { get; private set; }

        /// <summary>"http://127.0.0.1:PORT/", the value to put in Request.server.</summary>
        public string Url { get; private set; }

        ServerHost(WebApplication app, GameState state)
        {
            this.app = app;
            State = state;
        }

        /// <summary>Starts a server on 127.0.0.1 (port 0 picks a free one) and returns once it listens.</summary>
        public static ServerHost Start(int port = 0)
        {
            ServerHost host = Build(new string[0], "http://127.0.0.1:" + port);
            host.app.StartAsync().GetAwaiter().GetResult();
            string address = host.app.Services.GetRequiredService<IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First();
            host.Url = address.Replace("localhost", "127.0.0.1").TrimEnd('/') + "/";
            return host;
        }

        public void Stop()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
        }

        internal static ServerHost Build(string[] args, string urls)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();
            if (urls != null)
                builder.WebHost.UseUrls(urls);
            WebApplication app = builder.Build();
            string seed = Path.Combine(Path.GetDirectoryName(typeof(ServerHost).Assembly.Location), "seed.json");
            GameState state = GameState.Load(seed);
            Routes routes = new Routes(state);
            UserEndpoints.Map(routes);
            AlbumEndpoints.Map(routes);
            FriendEndpoints.Map(routes);
            TradeEndpoints.Map(routes);
            ChallengeEndpoints.Map(routes);
            TriviaEndpoints.Map(routes);
            PaymentEndpoints.Map(routes);
            app.Run(routes.Dispatch);
            return new ServerHost(app, state);
        }

        internal void RunForever()
        {
            app.Run();
        }
    }

    public static class Program
    {
        /// <summary>dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080</summary>
        public static void Main(string[] args)
        {
            bool hasUrls = args.Any(a => a == "--urls" || a.StartsWith("--urls="));
            ServerHost host = ServerHost.Build(args, hasUrls ? null : "http://127.0.0.1:5080");
            Console.WriteLine("Game server stand-in listening (Ctrl+C to stop)");
            host.RunForever();
        }
    }
}
