// Stand-in for the game's server (the HTTP side): a small router under api/v1/, the apiKey
// check, form/JSON body reading, error replies as the client reads them, and blank PNG images.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace GameServer
{
    public delegate Reply Handler(Call call);

    /// <summary>One request as the handlers see it: the caller, path captures and form fields.</summary>
    public sealed class Call
    {
        public GameState S;
        public User Me;
        public string[] Args;
        public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Arg(int i) { return Args[i]; }
        public int ArgInt(int i) { int v; return int.TryParse(Args[i], out v) ? v : 0; }
        public string F(string key) { string v; return Form.TryGetValue(key, out v) ? v : null; }
        public int FInt(string key) { int v; return int.TryParse(F(key), out v) ? v : 0; }
    }

    public sealed class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body;

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static Reply Json(JsonNode node, int status = 200)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(node.ToJsonString(Options)) };
        }

        /// <summary>The server's error shape: the client reads exception.errorCode (mostly on a 412).</summary>
        public static Reply Error(string code, int status = 412)
        {
            return Json(new JsonObject { ["exception"] = new JsonObject { ["errorCode"] = code, ["message"] = code } }, status);
        }

        public static Reply Result(string key, string value)
        {
            return Json(new JsonObject { [key] = value });
        }

        public static Reply Ok() { return Result("result", "OK"); }
    }

    public sealed class Routes
    {
        sealed class Route { public string[] Parts; public bool Open; public Handler Run; }

        readonly GameState state;
        readonly List<Route> list = new List<Route>();

        public Routes(GameState state) { this.state = state; }

        /// <summary>pattern is under api/v1/, e.g. "user/pegar_figurita/{id}"; open routes need no apiKey.</summary>
        public void Add(string pattern, Handler run, bool open = false)
        {
            list.Add(new Route { Parts = pattern.Split('/'), Open = open, Run = run });
        }

        public async Task Dispatch(HttpContext ctx)
        {
            string path = ctx.Request.Path.Value ?? "";
            while (path.Contains("//")) path = path.Replace("//", "/");
            path = path.Trim('/');
            Reply reply;
            if (path.StartsWith("uploads/"))
            {
                lock (state) reply = Upload(path);
            }
            else
            {
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                    body = await reader.ReadToEndAsync();
                reply = Run(path, body, ctx);
            }
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            await ctx.Response.Body.WriteAsync(reply.Body, 0, reply.Body.Length);
        }

        Reply Run(string path, string body, HttpContext ctx)
        {
            if (!path.StartsWith("api/v1/"))
                return Reply.Error("error.notFound", 404);
            string[] parts = path.Substring(7).Split('/');
            foreach (Route r in list)
            {
                if (r.Parts.Length != parts.Length) continue;
                List<string> args = new List<string>();
                bool match = true;
                for (int i = 0; i < parts.Length && match; i++)
                {
                    if (r.Parts[i].StartsWith("{")) args.Add(Uri.UnescapeDataString(parts[i]));
                    else match = r.Parts[i] == parts[i];
                }
                if (!match) continue;
                Call call = new Call { S = state, Args = args.ToArray() };
                ReadForm(body, call.Form);
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> q in ctx.Request.Query)
                    call.Form[q.Key] = q.Value.ToString();
                lock (state)
                {
                    call.Me = state.UserByKey(ctx.Request.Headers["apiKey"].ToString());
                    if (call.Me == null && !r.Open)
                        return Reply.Error("error.userunauthorized", 401);
                    return r.Run(call);
                }
            }
            return Reply.Error("error.notFound", 404);
        }

        /// <summary>Bodies come as form fields or as a JSON object, whatever Content-Type says.</summary>
        static void ReadForm(string body, Dictionary<string, string> form)
        {
            string text = body.Trim();
            if (text.Length == 0) return;
            if (text.StartsWith("{"))
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        form[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                return;
            }
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> kv in QueryHelpers.ParseQuery(text))
                form[kv.Key] = kv.Value.ToString();
        }

        /// <summary>Uploaded profile pictures as sent; every other image is a blank PNG.</summary>
        Reply Upload(string path)
        {
            byte[] bytes;
            if (state.Uploads.TryGetValue(path, out bytes))
                return new Reply { ContentType = "image/png", Body = bytes };
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                return new Reply { ContentType = "image/png", Body = Png.Blank };
            return new Reply { ContentType = "application/octet-stream", Body = new byte[0] };
        }
    }

    /// <summary>A tiny valid PNG made in code: 8x8, opaque white.</summary>
    public static class Png
    {
        public static readonly byte[] Blank = Make(8, 8);

        static byte[] Make(int w, int h)
        {
            MemoryStream raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w * 4; x++) raw.WriteByte(255);
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, w);
            BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            byte[] c = new byte[4];
            BigEndian(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }
}
