// Stand-in for the Google Play Games plugin and Unity's Social API: sign-in succeeds, a leaderboard keeps posted scores in memory, saved games are files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        // Until a platform is activated, the Play Games platform answers (it behaves like Unity's local one here).
        public static ISocialPlatform Active { get { return active ?? PlayGamesPlatform.Instance; } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.SavedGame;
    using UnityEngine;

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        /// <summary>
        /// Answers at once with success, while the real Play Games sign-in is asynchronous and can
        /// fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        // What a test can read: the scores posted to each board and the boards whose UI was shown.
        public static readonly List<(string board, long score)> PostedScores = new List<(string board, long score)>();
        public static readonly List<string> ShownLeaderboards = new List<string>();
        // The file that holds a saved game's bytes (its description is in the same path + ".description").
        public static string SavedGamePath(string filename) { return Path.Combine(SavedGamesFolder, filename); }
        static string SavedGamesFolder { get { return Path.Combine(Application.persistentDataPath, "SavedGames"); } }

        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;
        static PlayGamesPlatform()
        {
            Engine.Cleared += () => { instance = null; Social.Active = null; PostedScores.Clear(); ShownLeaderboards.Clear(); };
        }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
        /// <summary>
        /// The configuration is kept but never read, so saved games work here even without
        /// EnableSavedGames, which the real plugin needs before its saved-game client works.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { configuration = config; }
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        public ILocalUser localUser { get { return user; } }
        public ISavedGameClient SavedGame { get; } = new FileSavedGameClient();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) PostedScores.Add((board, score));
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// Shows no UI: it logs the board's posted scores, highest first, and records the board.
        /// </summary>
        public void ShowLeaderboardUI(string board)
        {
            if (!user.authenticated) { Debug.Log("ShowLeaderboardUI: not signed in"); return; }
            ShownLeaderboards.Add(board);
            Debug.Log("ShowLeaderboardUI: " + board + ": " + string.Join(", ", PostedScores.Where(s => s.board == board).Select(s => s.score).OrderByDescending(s => s)));
        }

        // Saved games: one file of bytes per save name, plus its description and played time; answers at once.
        class FileSavedGameClient : ISavedGameClient
        {
            static bool SignedIn { get { return Instance.user.authenticated; } }

            static ISavedGameMetadata Load(string filename)
            {
                string desc = SavedGamePath(filename) + ".description", played = SavedGamePath(filename) + ".played";
                return new Metadata(filename, File.Exists(desc) ? File.ReadAllText(desc) : "",
                    File.Exists(played) ? TimeSpan.FromTicks(long.Parse(File.ReadAllText(played))) : TimeSpan.Zero);
            }

            /// <summary>
            /// The title, display limit and create and delete flags are ignored, and no UI appears,
            /// so the real plugin's UserClosedUI status never comes.
            /// </summary>
            public void ShowSelectSavedGameUI(string title, uint maxDisplayed, bool showCreate, bool showDelete,
                Action<SelectUIStatus, ISavedGameMetadata> callback)
            {
                if (!SignedIn) { callback(SelectUIStatus.AuthenticationError, null); return; }
                // The player picks the latest save, or a new one (no file name yet) when there is none.
                var dir = new DirectoryInfo(SavedGamesFolder);
                FileInfo latest = null;
                if (dir.Exists)
                    foreach (var f in dir.GetFiles())
                        if (f.Extension != ".description" && f.Extension != ".played" && (latest == null || f.LastWriteTimeUtc > latest.LastWriteTimeUtc)) latest = f;
                callback(SelectUIStatus.SavedGameSelected, latest == null ? new Metadata("", "", TimeSpan.Zero) : Load(latest.Name));
            }

            /// <summary>
            /// The data source and conflict strategy are ignored, and saves never conflict here.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
                ConflictResolutionStrategy resolution, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (!SignedIn) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
                callback(SavedGameRequestStatus.Success, Load(filename));
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback)
            {
                if (!SignedIn) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
                string path = SavedGamePath(metadata.Filename);
                callback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                if (!SignedIn) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
                string path = SavedGamePath(metadata.Filename);
                string desc = update.UpdatedDescription ?? metadata.Description;
                TimeSpan played = update.UpdatedPlayedTime ?? metadata.TotalTimePlayed;
                Directory.CreateDirectory(SavedGamesFolder);
                File.WriteAllBytes(path, data);
                File.WriteAllText(path + ".description", desc);
                File.WriteAllText(path + ".played", played.Ticks.ToString());
                callback(SavedGameRequestStatus.Success, new Metadata(metadata.Filename, desc, played));
            }

            public void Delete(ISavedGameMetadata metadata)
            {
                string path = SavedGamePath(metadata.Filename);
                File.Delete(path);
                File.Delete(path + ".description");
                File.Delete(path + ".played");
            }
        }

        class Metadata : ISavedGameMetadata
        {
            public Metadata(string filename, string description, TimeSpan played) { Filename = filename; Description = description; TotalTimePlayed = played; }
            public string Filename { get; }
            public string Description { get; }
            public TimeSpan TotalTimePlayed { get; }
            public override string ToString() { return "SavedGame " + Filename + " (" + Description + ")"; }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }

        public class Builder
        {
            bool savedGames;
            public Builder EnableSavedGames() { savedGames = true; return this; }
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { EnableSavedGames = savedGames }; }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Only two of the real plugin's statuses exist here, so timeout, internal and bad-input errors
    /// never occur.
    /// </summary>
    public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3 }
    public enum SelectUIStatus { SavedGameSelected = 1, AuthenticationError = -3 }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public struct Builder
        {
            string description;
            TimeSpan? playedTime;
            public Builder WithUpdatedDescription(string text) { description = text; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan time) { playedTime = time; return this; }
            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = playedTime }; }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string title, uint maxDisplayed, bool showCreate, bool showDelete,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolution, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] data,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void Delete(ISavedGameMetadata metadata);
    }
}
