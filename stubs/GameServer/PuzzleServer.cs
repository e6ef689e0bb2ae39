// Stand-in for the game's puzzle web server: a small HTTP server on 127.0.0.1 that serves the
// checkmate puzzles in puzzles.json under /api/v1/ and keeps the match reports posted to it.
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

public class PuzzleServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly List<JsonObject> puzzles;
    /// <summary>The match reports received, as posted in the form field "data".</summary>
    public readonly List<string> results = new List<string>();
    /// <summary>The paths and queries asked for, in order.</summary>
    public readonly List<string> requests = new List<string>();
    public int port { get; }

    public PuzzleServer(int port)
    {
        this.port = port;
        string file = Path.Combine(AppContext.BaseDirectory, "puzzles.json");
        puzzles = JsonNode.Parse(File.ReadAllText(file)).AsArray().Select(p => p.AsObject()).ToList();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        using (new PuzzleServer(port))
        {
            Console.WriteLine("Puzzle server stand-in on http://127.0.0.1:" + port + "/api/v1/");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Reply(context, 500, "text/plain", e.Message); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        lock (requests) requests.Add(context.Request.Url.PathAndQuery);
        string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
        if (parts.Length < 3 || parts[0] != "api" || parts[1] != "v1")
        {
            Reply(context, 404, "text/plain", "Not found");
            return;
        }
        string[] route = parts.Skip(2).ToArray();
        if (route[0] == "puzzleset" && route.Length == 4 && int.TryParse(route[2], out int size))
        {
            Reply(context, 200, "application/json", PuzzleSet(route[1], size, route[3]).ToJsonString());
        }
        else if (route[0] == "puzzle" && route.Length == 2)
        {
            JsonObject puzzle = puzzles.FirstOrDefault(p => (string)p["id"] == route[1]);
            if (puzzle == null) Reply(context, 404, "text/plain", "Not found");
            else Reply(context, 200, "application/json", puzzle.ToJsonString());
        }
        else if (route[0] == "puzzlesets" && route.Length == 1)
        {
            JsonArray sets = new JsonArray(PuzzleSet("1", 5, "1"), PuzzleSet("2", 5, "2"), PuzzleSet("3", 5, "3"));
            Reply(context, 200, "application/json", sets.ToJsonString());
        }
        else if (route[0] == "game" && route.Length == 2 && route[1] == "result" && context.Request.HttpMethod == "POST")
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string data = body.Split('&').Select(f => f.Split('=', 2))
                .Where(f => f[0] == "data" && f.Length == 2)
                .Select(f => WebUtility.UrlDecode(f[1])).FirstOrDefault();
            if (data == null)
            {
                Reply(context, 400, "text/plain", "Missing data");
                return;
            }
            lock (results) results.Add(data);
            Console.WriteLine("Game result: " + data);
            Reply(context, 200, "application/json", "{\"status\":\"ok\"}");
        }
        else
        {
            Reply(context, 404, "text/plain", "Not found");
        }
    }

    /// <summary>
    /// size puzzles (at least one): those of the asked difficulty first, then the nearest, each
    /// group shuffled by a seed taken from the set id.
    /// </summary>
    JsonObject PuzzleSet(string id, int size, string difficulty)
    {
        int wanted = int.TryParse(difficulty, out int d) ? d : 1;
        Random random = new Random(id.Aggregate(17, (h, c) => unchecked(h * 31 + c)));
        List<JsonObject> order = puzzles.Select(p => (p, key: random.Next()))
            .OrderBy(x => Math.Abs((int)x.p["difficulty"] - wanted)).ThenBy(x => x.key)
            .Select(x => x.p).ToList();
        int count = Math.Max(1, Math.Min(size, order.Count));
        return new JsonObject
        {
            ["seed"] = id,
            ["size"] = count.ToString(),
            ["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
            ["puzzles"] = new JsonArray(order.Take(count).Select(p => (JsonNode)p.DeepClone()).ToArray())
        };
    }

    static void Reply(HttpListenerContext context, int status, string type, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    public void Dispose() { listener.Close(); }
}
