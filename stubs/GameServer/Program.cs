// The stand-in for the game's REST server (the real one can't be had): answers the routes the client calls
// (shared/gaps/net.md) from what clients sent it. No canned answers.
// dotnet run --project stubs/GameServer -- --port 5080 [--classes 1A,2B] [--data state.json]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Net.Http.Headers;

namespace GameServer
{
    // An answer with a non-2xx status and {"status":"error","error_code":Code}.
    public class ApiError : Exception
    {
        public readonly int Status;
        public readonly string Code;
        public ApiError(int status, string code) : base(code) { Status = status; Code = code; }
    }

    public static class Program
    {
        // Length limits the client's own error texts state (AuthenticateErrorExtensions).
        private const int UsernameMin = 3, PasswordMin = 5, NameMin = 2, FieldMax = 255;
        private static readonly object Done = new { status = "success", updated = true };
        private static Store _store;

        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var port = builder.Configuration["port"] ?? "5080";
            var classes = (builder.Configuration["classes"] ?? "1A").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            _store = new Store(builder.Configuration["data"], classes);
            var app = builder.Build();
            app.Urls.Add("http://127.0.0.1:" + port);

            // Every route but /auth/* needs "Authorization: Bearer <token>" with a token the server handed out.
            app.Use(async (ctx, next) =>
            {
                if (!ctx.Request.Path.StartsWithSegments("/auth") && !ctx.Request.Path.StartsWithSegments("/avatars"))
                {
                    var header = ctx.Request.Headers.Authorization.ToString();
                    var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : "";
                    Player player = null;
                    lock (_store) if (_store.State.Tokens.TryGetValue(token, out var id)) player = _store.State.Players.FirstOrDefault(p => p.Id == id);
                    if (player == null) { await Send(ctx, 401, Error("not_authenticated")); return; }
                    ctx.Items["player"] = player;
                }
                await next(ctx);
            });

            On(app, "POST", "/auth/register", Register);
            On(app, "POST", "/auth/login-by-username", Login);
            On(app, "GET", "/player", (c, f, p) => new
            {
                player_id = p.Id, nickname = p.Nickname(), first_name = p.FirstName, last_name = p.LastName,
                customization = p.Customization == null ? (object)null : JsonDocument.Parse(p.Customization).RootElement, room = new object[0], avatar = p.Avatar, raw_data = p.Raw.Select(r => r.Data).ToList()
            });
            On(app, "PUT", "/player/set-raw-data", SetRawData);
            On(app, "PUT", "/player/set-customization", SetCustomization);
            // The avatars the players sent, as the URLs in "avatar" name them (images load without a token).
            app.MapGet("/avatars/{id:int}.png", (int id) =>
            {
                lock (_store)
                {
                    var player = _store.State.Players.FirstOrDefault(p => p.Id == id && p.AvatarPng != null);
                    return player == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String(player.AvatarPng), "image/png");
                }
            });
            On(app, "GET", "/player/class", (c, f, p) => new { players = Classmates(p).Select(Brief).ToList() });
            On(app, "PUT", "/player/score", SetScore);
            On(app, "GET", "/score/leaders/{game}", (c, f, p) =>
            {
                var game = (string)c.Request.RouteValues["game"];
                return new
                {
                    leaders = Classmates(p).Where(m => m.Scores.ContainsKey(game)).OrderByDescending(m => m.Scores[game]).ThenBy(m => m.Id)
                        .Select(m => new { player = Brief(m), score = m.Scores[game] }).ToList()
                };
            });
            On(app, "GET", "/epoches", (c, f, p) => new { epoches = _store.State.Epoches.ToList() });
            On(app, "POST", "/player/inventory/create-transfer-request", CreateTransfer);
            On(app, "GET", "/player/inventory/transfer-requests", (c, f, p) => _store.State.Transfers.Where(t => t.TargetId == p.Id)
                .Select(t => new { transaction_id = t.Id, ingame_id = t.IngameId, amount = t.Amount, player = Brief(_store.State.Players.First(m => m.Id == t.FromId)) }).ToList());
            On(app, "GET", "/player/notifications/alerts", (c, f, p) => p.Alerts.Select(a => new { type = a.Key, count = a.Value }).ToList());
            On(app, "POST", "/player/notifications/alerts/delete", (c, f, p) =>
            {
                string type = f["type"];
                Check(!string.IsNullOrEmpty(type), "type_required");
                if (p.Alerts.Remove(type)) _store.Save();
                return Done;
            });
            app.MapFallback(ctx => Send(ctx, 404, Error("not_found")));

            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("GameServer listening on http://127.0.0.1:" + port));
            app.Run();
        }

        // Maps a route: reads the form, runs the handler under the store's lock, answers 200 or the ApiError.
        private static void On(WebApplication app, string method, string pattern, Func<HttpContext, IFormCollection, Player, object> handler)
        {
            app.MapMethods(pattern, new[] { method }, async ctx =>
            {
                // A multipart body (only set-customization's) is kept as raw sections by name: its avatar is binary.
                var multipart = ctx.Request.ContentType?.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) == true;
                if (multipart) ctx.Items["sections"] = await Sections(ctx.Request);
                var form = ctx.Request.HasFormContentType && !multipart ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
                int status = 200;
                object body;
                try { lock (_store) body = handler(ctx, form, ctx.Items["player"] as Player); }
                catch (ApiError e) { status = e.Status; body = Error(e.Code); }
                await Send(ctx, status, body);
            });
        }

        private static async System.Threading.Tasks.Task<Dictionary<string, byte[]>> Sections(HttpRequest request)
        {
            var sections = new Dictionary<string, byte[]>();
            var boundary = HeaderUtilities.RemoveQuotes(MediaTypeHeaderValue.Parse(request.ContentType).Boundary).Value;
            var reader = new MultipartReader(boundary, request.Body);
            for (var section = await reader.ReadNextSectionAsync(); section != null; section = await reader.ReadNextSectionAsync())
            {
                using var bytes = new MemoryStream();
                await section.Body.CopyToAsync(bytes);
                sections[HeaderUtilities.RemoveQuotes(ContentDispositionHeaderValue.Parse(section.ContentDisposition).Name).Value] = bytes.ToArray();
            }
            return sections;
        }

        private static System.Threading.Tasks.Task Send(HttpContext ctx, int status, object body)
        {
            ctx.Response.StatusCode = status;
            return ctx.Response.WriteAsJsonAsync(body);
        }

        private static object Error(string code) => new { status = "error", error_code = code };

        private static object Brief(Player p) => new { player_id = p.Id, nickname = p.Nickname(), avatar = p.Avatar };

        private static IEnumerable<Player> Classmates(Player p) =>
            _store.State.Players.Where(m => string.Equals(m.Code, p.Code, StringComparison.OrdinalIgnoreCase)).OrderBy(m => m.Id);

        private static void Check(bool ok, string code)
        {
            if (!ok) throw new ApiError(400, code);
        }

        // A form field checked against the AuthenticateError codes <name>_required / _min_length / _max_length.
        private static string Field(IFormCollection f, string name, int min = 0, string prefix = null)
        {
            string value = f[name];
            prefix = prefix ?? name;
            Check(!string.IsNullOrEmpty(value), prefix + "_required");
            Check(value.Length >= min, prefix + "_min_length");
            Check(value.Length <= FieldMax, prefix + "_max_length");
            return value;
        }

        private static void CheckDatetime(IFormCollection f)
        {
            string value = f["local_datetime"];
            Check(!string.IsNullOrEmpty(value), "local_datetime_required");
            Check(DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out _), "local_datetime_invalid");
        }

        private static Player FindUser(string username) =>
            _store.State.Players.FirstOrDefault(p => string.Equals(p.Username, username, StringComparison.OrdinalIgnoreCase));

        private static object Register(HttpContext c, IFormCollection f, Player none)
        {
            CheckDatetime(f);
            var username = Field(f, "username", UsernameMin);
            var password = Field(f, "password", PasswordMin);
            string code = f["code"];
            Check(!string.IsNullOrEmpty(code), "code_required");
            Check(code.Length <= FieldMax && code.All(ch => char.IsLetterOrDigit(ch) || ch == '-' || ch == '_'), "code_invalid");
            var firstName = Field(f, "first_name", NameMin);
            var lastName = Field(f, "last_name", NameMin);
            Check(_store.Classes.TryGetValue(code, out var knownCode), "class_not_exist");
            Check(FindUser(username) == null, "username_already_used");
            var player = new Player { Id = ++_store.State.LastId, Username = username, Code = knownCode, FirstName = firstName, LastName = lastName };
            Store.SetPassword(player, password);
            foreach (var mate in Classmates(player)) Alert(mate, "new_classmate_joined");
            _store.State.Players.Add(player);
            return NewTokens(player);
        }

        // A wrong password answers player_not_found too: the client's text for it is "Неверный логин или пароль."
        // (wrong login or password), and AuthenticateError has no code of its own for a wrong password.
        private static object Login(HttpContext c, IFormCollection f, Player none)
        {
            CheckDatetime(f);
            string username = f["username"], password = f["password"];
            Check(!string.IsNullOrEmpty(username), "username_required");
            Check(!string.IsNullOrEmpty(password), "password_required");
            var player = FindUser(username);
            Check(player != null && Store.CheckPassword(player, password), "player_not_found");
            return NewTokens(player);
        }

        private static object NewTokens(Player player)
        {
            var access = Store.NewToken();
            _store.State.Tokens[access] = player.Id;
            _store.Save();
            return new { access_token = access, refresh_token = Store.NewToken() };
        }

        // The client mirrors each local save here (CrutchPreservationManager.onItemSaved): ingame_id is the
        // IUniqueUnit id, or 0 for every non-unique record, and data is the record's XML
        // (<object type="..." .../> or <multiple_object type="..." id="..." .../>). The local store keeps one
        // record per type and id, so the key here is ingame_id plus the XML's type attribute. A replaced record
        // moves to the end, as it does in the local list, so GET /player hands the saves back in the client's order.
        private static object SetRawData(HttpContext c, IFormCollection f, Player p)
        {
            string id = f["ingame_id"], data = f["data"];
            Check(!string.IsNullOrEmpty(id), "ingame_id_required");
            Check(int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out var ingameId), "ingame_id_invalid");
            Check(!string.IsNullOrEmpty(data), "data_required");
            string type;
            try { type = XElement.Parse(data).Attribute("type")?.Value ?? ""; }
            catch (XmlException) { type = ""; }
            p.Raw.RemoveAll(r => r.IngameId == ingameId && r.Type == type);
            p.Raw.Add(new RawItem { IngameId = ingameId, Type = type, Data = data });
            _store.Save();
            return Done;
        }

        // A gift: form target_player_id (a classmate), amount and ingame_id. The request is kept for the target, who
        // gets an alert; the amount has left the sender's items on the client, which keeps them (DataProvider).
        private static object CreateTransfer(HttpContext c, IFormCollection f, Player p)
        {
            Check(int.TryParse(f["target_player_id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var targetId), "target_player_id_invalid");
            var target = Classmates(p).FirstOrDefault(m => m.Id == targetId && m != p);
            Check(target != null, "target_player_not_found");
            Check(int.TryParse(f["amount"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var amount) && amount > 0, "amount_invalid");
            Check(int.TryParse(f["ingame_id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var ingameId), "ingame_id_invalid");
            _store.State.Transfers.Add(new Transfer { Id = ++_store.State.LastTransferId, FromId = p.Id, TargetId = target.Id, IngameId = ingameId, Amount = amount });
            Alert(target, "inventory_item_transfer_request");
            _store.Save();
            return Done;
        }

        // Multipart: customization (the JSON of the client's CustomizationSaveData) and avatar (the picture's bytes).
        // GET /player hands the customization back; the avatar is served at the URL the player's "avatar" names.
        private static object SetCustomization(HttpContext c, IFormCollection f, Player p)
        {
            var sections = c.Items["sections"] as Dictionary<string, byte[]> ?? new Dictionary<string, byte[]>();
            Check(sections.TryGetValue("customization", out var customization) && customization.Length > 0, "customization_required");
            try { Check(JsonDocument.Parse(customization).RootElement.ValueKind == JsonValueKind.Object, "customization_invalid"); }
            catch (JsonException) { throw new ApiError(400, "customization_invalid"); }
            Check(sections.TryGetValue("avatar", out var avatar) && avatar.Length > 0, "avatar_required");
            p.Customization = Encoding.UTF8.GetString(customization);
            p.AvatarPng = Convert.ToBase64String(avatar);
            p.Avatar = $"{c.Request.Scheme}://{c.Request.Host}/avatars/{p.Id}.png";
            _store.Save();
            return Done;
        }

        // A notification for the player: the count of its type grows until the client deletes the type.
        private static void Alert(Player p, string type) => p.Alerts[type] = p.Alerts.GetValueOrDefault(type) + 1;

        // Form identifier (game name) and value (score); a player's best score per game is kept.
        // Leaderboards list the player's class, as every other list of players here does.
        private static object SetScore(HttpContext c, IFormCollection f, Player p)
        {
            string game = f["identifier"], value = f["value"];
            Check(!string.IsNullOrEmpty(game), "identifier_required");
            Check(!string.IsNullOrEmpty(value), "value_required");
            Check(int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var score), "value_invalid");
            if (!p.Scores.TryGetValue(game, out var best) || score > best) p.Scores[game] = score;
            _store.Save();
            return Done;
        }
    }
}
