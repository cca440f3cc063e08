// The stand-in for the game's REST server: its state (accounts, tokens, saves, scores, epochs, gifts, alerts), kept in memory
// and, with --data FILE, written to that JSON file after every change and read back at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public class Player
    {
        public int Id;
        public string Username;
        public string Code;
        public string FirstName;
        public string LastName;
        public string Avatar = "";
        // The last PUT /player/set-customization: the customization's JSON and the avatar's bytes in base64.
        public string Customization;
        public string AvatarPng;
        public string Salt;
        public string Hash;
        // The client's saves in the order the client last wrote them (see Program.SetRawData).
        public List<RawItem> Raw = new List<RawItem>();
        // Best score per game identifier.
        public Dictionary<string, int> Scores = new Dictionary<string, int>();
        // Unread notifications: type -> count.
        public Dictionary<string, int> Alerts = new Dictionary<string, int>();

        // The client splits the nickname at the space into first and last name.
        public string Nickname() => (FirstName + " " + LastName).Trim();
    }

    public class RawItem
    {
        public int IngameId;
        public string Type;
        public string Data;
    }

    // A gift sent from one player to another (POST /player/inventory/create-transfer-request).
    public class Transfer
    {
        public int Id;
        public int FromId;
        public int TargetId;
        public int IngameId;
        public int Amount;
    }

    public class State
    {
        public int LastId;
        public int LastTransferId;
        public List<Transfer> Transfers = new List<Transfer>();
        public List<Player> Players = new List<Player>();
        // access token -> player id
        public Dictionary<string, int> Tokens = new Dictionary<string, int>();
        // GET /epoches answers these as they stand in the data file; nothing the client calls writes them.
        public List<JsonElement> Epoches = new List<JsonElement>();
    }

    public class Store
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private readonly string _file;
        public readonly State State;
        public readonly HashSet<string> Classes;

        public Store(string file, IEnumerable<string> classes)
        {
            _file = file;
            Classes = new HashSet<string>(classes, StringComparer.OrdinalIgnoreCase);
            State = file != null && File.Exists(file) ? JsonSerializer.Deserialize<State>(File.ReadAllText(file), Options) : new State();
        }

        public void Save()
        {
            if (_file == null) return;
            var temp = _file + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(State, Options));
            File.Move(temp, _file, true);
        }

        public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();

        public static void SetPassword(Player p, string password)
        {
            p.Salt = NewToken();
            p.Hash = HashOf(p.Salt, password);
        }

        public static bool CheckPassword(Player p, string password) =>
            CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(p.Hash), Encoding.ASCII.GetBytes(HashOf(p.Salt, password)));

        private static string HashOf(string salt, string password) =>
            Convert.ToHexString(Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 10000, HashAlgorithmName.SHA256, 32));
    }
}
