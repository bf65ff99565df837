// Stand-in for the game's web server and the activation-key (licence) server, written from the game's requests;
// it keeps its data in memory. Routes as the client (src/PlayerManager.cs, FileDialog.cs, UICreation.cs,
// XMLOnline.cs, ActivationDialog.cs, Tracker.cs) calls them.

using System.Text.Encodings.Web;
using System.Text.Json;

public static class DominoServer
{
    public const string DefaultUrls = "http://127.0.0.1:5080";

    static readonly JsonSerializerOptions JsonOut = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public sealed record Upload(string Cid, string Uid, string Name, string Place, byte[] Info, byte[] Creation, byte[] Thumbnail);

    /// <summary>The data of one running server; every access holds its lock.</summary>
    public sealed class Store
    {
        public readonly object Lock = new();
        public readonly Dictionary<string, string> Players = new();   // uid -> system
        public readonly List<Upload> Creations = new();               // upload order, newest last
        public readonly List<(string Uid, string Cid)> Votes = new();
    }

    /// <summary>Builds the app from args (config keys "urls", default 127.0.0.1:5080, and "dominoCount", default 500).
    /// Each app has its own in-memory data.</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            builder.WebHost.UseUrls(DefaultUrls);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        int dominoCount = builder.Configuration.GetValue("dominoCount", 500);

        var store = new Store();
        builder.Services.AddSingleton(store);
        var app = builder.Build();

        // Game server: the whole request is JSON in the form field "json".
        app.MapPost("/", async (HttpRequest req) =>
        {
            JsonElement json;
            try
            {
                if (!req.HasFormContentType) return Results.BadRequest();
                var form = await req.ReadFormAsync();
                json = JsonDocument.Parse(form["json"].ToString()).RootElement;
                if (json.ValueKind != JsonValueKind.Object) return Results.BadRequest();
            }
            catch (Exception e) when (e is JsonException or InvalidDataException or IOException)
            {
                return Results.BadRequest();
            }
            string Field(string name) =>
                json.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString()! : "";

            switch (Field("action"))
            {
                case "createPlayer":
                    lock (store.Lock) store.Players[Field("uid")] = Field("system");
                    return Results.Text("0");
                case "getPlayer":
                    // This stand-in never reports a paid player.
                    return Json(new { dominoCount, upgradeProduct = "com.telrivia.dominoessandbox.activate3", premium = 0 });
                case "getCreations":
                    lock (store.Lock)
                        return Json(store.Creations.AsEnumerable().Reverse().Select(c => new { cid = c.Cid, name = c.Name }).ToList());
                case "castVote":
                    lock (store.Lock) store.Votes.Add((Field("uid"), Field("cid")));
                    return Results.Text("0");
                default:
                    return Results.BadRequest();
            }
        });

        // Upload of a creation: text fields uid, cid, name, place; files info, creation, thumbnail.
        app.MapPost("/creations", async (HttpRequest req) =>
        {
            IFormCollection form;
            try
            {
                if (!req.HasFormContentType) return Results.BadRequest();
                form = await req.ReadFormAsync();
            }
            catch (Exception e) when (e is InvalidDataException or IOException)
            {
                return Results.BadRequest();
            }
            string cid = form["cid"].ToString();
            IFormFile? info = form.Files["info"], creation = form.Files["creation"], thumbnail = form.Files["thumbnail"];
            if (cid.Length == 0 || info == null || creation == null || thumbnail == null) return Results.BadRequest();

            var upload = new Upload(cid, form["uid"].ToString(), form["name"].ToString(), form["place"].ToString(),
                await Bytes(info), await Bytes(creation), await Bytes(thumbnail));
            lock (store.Lock)
            {
                store.Creations.RemoveAll(c => c.Cid == cid);
                store.Creations.Add(upload);
            }
            return Results.Text("0");
        });

        app.MapGet("/dominoes/{cid}/{file}", (string cid, string file) =>
        {
            Upload? c;
            lock (store.Lock) c = store.Creations.Find(x => x.Cid == cid);
            if (c == null) return Results.NotFound();
            return file switch
            {
                "creation.xml" => Results.Bytes(c.Creation, "text/xml"),
                "info.xml" => Results.Bytes(c.Info, "text/xml"),
                "thumbnail.png" => Results.Bytes(c.Thumbnail, "image/png"),
                _ => Results.NotFound(),
            };
        });

        // Licence server: form field json with key and uid. The client takes "1" as a valid key;
        // this stand-in always answers "0".
        app.MapPost("/purchase/validateKey", () => Results.Text("0"));
        app.MapGet("/purchase/test", () => Results.Text("Domino server stand-in: ok"));

        // Analytics tracker: /rekcart/{tag1}/{tag2}/{tag3}/{tag4}.
        app.MapGet("/rekcart/{**rest}", () => Results.Ok());

        return app;
    }

    static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value, JsonOut), "application/json");

    static async Task<byte[]> Bytes(IFormFile file)
    {
        using var ms = new MemoryStream();
        await file.CopyToAsync(ms);
        return ms.ToArray();
    }
}
