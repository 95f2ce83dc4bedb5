// Stands in for the game's own server (contests, player profiles, clubs and chat), behind the
// local server stand-in (LocalServer) at the contest server's address. Its state (entries,
// votes, profiles, clubs, chat lines) is kept in a JSON file under the data folder. The contests
// and their times are those of the contest table the game ships (app.db); entries' images are
// files in a folder beside the state file. Each contest has
// entries of the stand-in's own players to vote on. Requests are form posts; answers are JSON.
//   contests                                   -> [{contest_id, start, end}] (seconds since 1970)
//   submit   contest_id user_id meta image     -> {record_id}
//   vote_pair contest_id user_id               -> [entry, entry]: the two least shown others' entries
//   vote     contest_id winner loser           -> {winner: {record_id, rank}, loser: {...}, total_user} (by votes)
//   result   contest_id user_id                -> {ranking, total_user, top: [entry...]} (by votes)
//   cheat_reset_voting contest_id              -> {contest_id}: the contest's votes cleared
//   cheat_top10 contest_id user_id             -> {ranking, total_user}: the player's entry ranked first
//   upload   user_id date image                -> {image}: a shared image, kept as image/share<N>
//   image/RECORD_ID (or share<N>)              -> the entry's (or shared) image
//   portfolio user_id                          -> [{record_id, contest_id, ranking, total_user}]: the player's entries
//   club_find name / club_get club_id          -> [{club_id, name, description}]: the clubs whose name holds it / of that id
//   profile_get user_id / profile_put user_id name status contact level -> profile
//   chat_send message_id type user_id club_id level message character_id outfit face_animation body_animation zoom
//             background boutique_image likes -> the chat line (a like or unlike sets the likes of the line message_id
//             names, a delete removes it)
//   chat_history club_id                       -> the club's chat lines
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace Server
{
    public static class GameServer
    {
        public class Entry
        {
            public int record_id { get; set; }
            public int contest_id { get; set; }
            public string user_id { get; set; }
            public string name { get; set; }
            public string meta { get; set; }
            public int votes { get; set; }
            public int shown { get; set; }
        }

        public class Club
        {
            public string club_id { get; set; }
            public string name { get; set; }
            public string description { get; set; }
        }

        public class Profile
        {
            public string user_id { get; set; }
            public string name { get; set; }
            public string status { get; set; }
            public string contact { get; set; }
            public int level { get; set; }
            public string club_id { get; set; }
        }

        public class ChatLine
        {
            public string message_id { get; set; }
            public string type { get; set; }
            public string club_id { get; set; }
            public string user_id { get; set; }
            public string name { get; set; }
            public string level { get; set; }
            public string message { get; set; }
            public string character_id { get; set; }
            public string outfit { get; set; }
            public string face_animation { get; set; }
            public string body_animation { get; set; }
            public string zoom { get; set; }
            public string background { get; set; }
            public string boutique_image { get; set; }
            public string likes { get; set; }
            public long time { get; set; }
        }

        public class State
        {
            public int next_record_id { get; set; } = 1;
            public List<Entry> entries { get; set; } = new List<Entry>();
            public List<Club> clubs { get; set; } = new List<Club>();
            public Dictionary<string, Profile> profiles { get; set; } = new Dictionary<string, Profile>();
            public List<ChatLine> chat { get; set; } = new List<ChatLine>();
        }

        /// <summary>The stand-in's own players, whose entries fill each contest.</summary>
        private static readonly string[] OwnPlayers = { "Mia", "Zoe", "Lily" };
        private static string _stateFile, _appDb;
        private static State _state;

        /// <summary>Serves at the contest server's address, keeping its state in stateFile.</summary>
        public static void Start(string address, string stateFile, string appDb)
        {
            _stateFile = stateFile;
            _appDb = appDb;
            _state = File.Exists(stateFile) ? JsonSerializer.Deserialize<State>(File.ReadAllText(stateFile)) : new State();
            LocalServer.Route(address, Answer);
        }

        private static ServerResponse Answer(ServerRequest request)
        {
            var form = request.Form;
            Func<string, string> field = key => form.TryGetValue(key, out var v) ? v : request.Query.TryGetValue(key, out v) ? v : "";
            lock (_state)
            {
                if (request.Path.StartsWith("image/"))
                {
                    var name = request.Path.Substring(6);
                    var known = _state.entries.Any(x => x.record_id.ToString() == name) || File.Exists(ImagePath(name));
                    return known ? new ServerResponse(200, ImageOf(name)) : ServerResponse.NotFound;
                }
                object answer = Handle(request.Path, field);
                if (answer == null) return ServerResponse.NotFound;
                File.WriteAllText(_stateFile, JsonSerializer.Serialize(_state));
                return new ServerResponse(JsonSerializer.Serialize(answer));
            }
        }

        private static object Handle(string action, Func<string, string> field)
        {
            int contestId;
            int.TryParse(field("contest_id"), out contestId);
            string userId = field("user_id");
            switch (action)
            {
                case "contests":
                    return Contests();
                case "submit":
                    var submitted = new Entry { record_id = _state.next_record_id++, contest_id = contestId, user_id = userId, name = ProfileOf(userId).name, meta = field("meta") };
                    _state.entries.Add(submitted);
                    SaveImage(submitted.record_id.ToString(), field("image"));
                    return new { submitted.record_id };
                case "cheat_reset_voting":
                    EntriesOf(contestId).ForEach(x => { x.votes = 0; x.shown = 0; });
                    return new { contest_id = contestId };
                case "cheat_top10":
                    var board = Ranked(contestId);
                    var mine = board.FirstOrDefault(x => x.user_id == userId);
                    if (mine == null) return null;
                    if (board[0] != mine) mine.votes = board[0].votes + 1;
                    return new { ranking = 1, total_user = board.Count };
                case "upload":
                    var image = "share" + _state.next_record_id++;
                    SaveImage(image, field("image"));
                    return new { image };
                case "vote_pair":
                    var others = EntriesOf(contestId).Where(x => x.user_id != userId).OrderBy(x => x.shown).ThenBy(x => x.record_id).Take(2).ToList();
                    if (others.Count < 2) return new object[0];
                    others.ForEach(x => x.shown++);
                    return others.Select(x => new { x.record_id, x.name, x.votes, x.shown, image = Convert.ToBase64String(ImageOf(x.record_id.ToString())) }).ToList();
                case "vote":
                    var winner = _state.entries.FirstOrDefault(x => x.record_id.ToString() == field("winner"));
                    var loser = _state.entries.FirstOrDefault(x => x.record_id.ToString() == field("loser"));
                    if (winner == null || loser == null) return null;
                    winner.votes++;
                    var standing = Ranked(contestId);
                    return new { winner = new { winner.record_id, rank = standing.IndexOf(winner) + 1 }, loser = new { loser.record_id, rank = standing.IndexOf(loser) + 1 }, total_user = standing.Count };
                case "result":
                    var ranked = Ranked(contestId);
                    var own = ranked.FindIndex(x => x.user_id == userId);
                    return new { ranking = own + 1, total_user = ranked.Count, top = ranked.Take(10).ToList() };
                case "portfolio":
                    return _state.entries.Where(x => x.user_id == userId).ToList().Select(x =>
                    {
                        var standing = Ranked(x.contest_id);
                        return new { x.record_id, x.contest_id, ranking = standing.IndexOf(x) + 1, total_user = standing.Count };
                    }).ToList();
                case "club_find":
                    return _state.clubs.Where(x => x.name.IndexOf(field("name"), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                case "club_get":
                    return _state.clubs.Where(x => x.club_id == field("club_id")).ToList();
                case "profile_get":
                    return ProfileOf(userId);
                case "profile_put":
                    var profile = ProfileOf(userId);
                    profile.name = field("name");
                    profile.status = field("status");
                    profile.contact = field("contact");
                    int level;
                    if (int.TryParse(field("level"), out level)) profile.level = level;
                    return profile;
                case "chat_send":
                    var type = field("type");
                    var line = _state.chat.FirstOrDefault(x => x.message_id == field("message_id"));
                    if (type == "LIKE_MESSAGE" || type == "UNLIKE_MESSAGE" || type == "DELETE_MESSAGE")
                    {
                        if (line == null) return new { error = "no such message" };
                        if (type == "DELETE_MESSAGE") _state.chat.Remove(line);
                        else line.likes = field("likes");
                        return line;
                    }
                    if (type == "TEXT_MESSAGE" && field("message").Trim().Length == 0) return new { error = "empty message" };
                    line = new ChatLine
                    {
                        message_id = field("message_id"), type = type, club_id = field("club_id"), user_id = userId, name = ProfileOf(userId).name, level = field("level"),
                        message = field("message"), character_id = field("character_id"), outfit = field("outfit"), face_animation = field("face_animation"),
                        body_animation = field("body_animation"), zoom = field("zoom"), background = field("background"), boutique_image = field("boutique_image"),
                        likes = "", time = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    };
                    _state.chat.Add(line);
                    return line;
                case "chat_history":
                    return _state.chat.Where(x => x.club_id == field("club_id")).ToList();
            }
            return null;
        }

        /// <summary>An image kept by its name (an entry's record id, or a shared image's shareN).</summary>
        private static string ImagePath(string name)
        {
            return Path.Combine(Path.GetDirectoryName(_stateFile), "game_server_images", name + ".jpg");
        }

        private static void SaveImage(string name, string base64)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ImagePath(name)));
            File.WriteAllBytes(ImagePath(name), Convert.FromBase64String(base64));
        }

        /// <summary>The image of that name; the stand-in's own players' entries have none.</summary>
        private static byte[] ImageOf(string name)
        {
            return File.Exists(ImagePath(name)) ? File.ReadAllBytes(ImagePath(name)) : new byte[0];
        }

        private static Profile ProfileOf(string userId)
        {
            Profile profile;
            if (!_state.profiles.TryGetValue(userId, out profile))
                _state.profiles[userId] = profile = new Profile { user_id = userId, name = "Player " + userId.Substring(0, Math.Min(6, userId.Length)), status = "", contact = "", level = 1 };
            return profile;
        }

        /// <summary>The contest's entries by votes, most first.</summary>
        private static List<Entry> Ranked(int contestId)
        {
            return EntriesOf(contestId).OrderByDescending(x => x.votes).ThenBy(x => x.record_id).ToList();
        }

        /// <summary>The contest's entries; the stand-in's own players enter each contest once.</summary>
        private static List<Entry> EntriesOf(int contestId)
        {
            foreach (var player in OwnPlayers.Where(p => !_state.entries.Any(x => x.contest_id == contestId && x.user_id == p)))
                _state.entries.Add(new Entry { record_id = _state.next_record_id++, contest_id = contestId, user_id = player, name = player, meta = "", votes = Array.IndexOf(OwnPlayers, player) + 1 });
            return _state.entries.Where(x => x.contest_id == contestId).ToList();
        }

        /// <summary>The contests of the game's contest table, with their times.</summary>
        private static List<object> Contests()
        {
            var contests = new List<object>();
            using (var connection = new SqliteConnection("Data Source=" + _appDb + ";Mode=ReadOnly"))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT contest_id, start_time, end_time FROM contest";
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        contests.Add(new { contest_id = reader.GetInt32(0), start = Seconds(reader.GetString(1)), end = Seconds(reader.GetString(2)) });
            }
            return contests;
        }

        private static long Seconds(string time)
        {
            return new DateTimeOffset(DateTime.SpecifyKind(DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture), DateTimeKind.Utc)).ToUnixTimeSeconds();
        }
    }
}
