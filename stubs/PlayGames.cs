// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): one local player signs in;
// saved games are files in <data folder>/playgames/, leaderboards keep each board's best in <data folder>/playgames/leaderboards.txt.
// Like the real plugin, every answer comes back later (on the next frame), never inside the call.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            /// <summary>
            /// Records nothing, so saved games work here whether or not this is called; the real
            /// plugin needs it before its saved-game calls work.
            /// </summary>
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, BadInputError = -3, AuthenticationError = -4 }

    // There is one device and one copy of each file here, so no conflict ever needs resolving.
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
        TimeSpan TotalTimePlayed { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public class Builder
        {
            private string description;
            private TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                this.playedTime = playedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = playedTime };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        public bool authenticated { get { return platform.IsAuthenticated(); } }
        /// <summary>
        /// A fixed name once signed in; the real plugin gives the player's own display name.
        /// </summary>
        public string userName { get { return authenticated ? "Player" : string.Empty; } }
        // The game's configuration never asks for the e-mail scope, so, as with the real plugin, no address is known.
        public string Email { get { return string.Empty; } }

        public void Authenticate(Action<bool> callback)
        {
            platform.Authenticate(callback, false);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user;
        private readonly SavedGameClient savedGames;
        private bool signedIn;

        static PlayGamesPlatform()
        {
            Engine.OnReset += () => instance = null;
        }

        private PlayGamesPlatform()
        {
            user = new PlayGamesLocalUser(this);
            savedGames = new SavedGameClient(this);
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        /// <summary>The first call sets the platform up; later calls are ignored, as in the real plugin.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance != null)
                return;
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return instance;
        }

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get { return savedGames; } }

        public bool IsAuthenticated()
        {
            return signedIn;
        }

        /// <summary>
        /// Always signs in and always answers true, and silent is ignored; the real sign-in can
        /// fail and then reports false.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent)
        {
            SdkFrames.Later(() =>
            {
                if (!signedIn)
                {
                    signedIn = true;
                    SdkFrames.Say("playgames: signed in as " + user.userName);
                }
                callback(true);
            });
        }

        public void SignOut()
        {
            if (!signedIn)
                return;
            signedIn = false;
            SdkFrames.Say("playgames: signed out");
        }

        /// <summary>
        /// Keeps the highest score per board, e.g. a best of 500 stays 500 after reporting 300; a
        /// real leaderboard can be set so that lower scores rank better, which this stub never
        /// does.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!signedIn)
            {
                SdkFrames.Say("playgames: score " + score + " not reported: not signed in");
                SdkFrames.Later(() => callback(false));
                return;
            }
            Dictionary<string, long> bests = ReadBests();
            long best;
            if (!bests.TryGetValue(board, out best) || score > best)
            {
                bests[board] = score;
                WriteBests(bests);
            }
            SdkFrames.Say("playgames: score " + score + " reported to leaderboard " + board + " (best " + bests[board] + ")");
            SdkFrames.Later(() => callback(true));
        }

        /// <summary>
        /// Opens no screen, unlike the real call; it only writes out the local best for that board.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            if (!signedIn)
            {
                SdkFrames.Say("playgames: leaderboard " + leaderboardId + " not shown: not signed in");
                return;
            }
            long best;
            if (ReadBests().TryGetValue(leaderboardId, out best))
                SdkFrames.Say("playgames: leaderboard " + leaderboardId + ": 1. " + user.userName + " " + best);
            else
                SdkFrames.Say("playgames: leaderboard " + leaderboardId + ": no scores yet");
        }

        internal static string Folder()
        {
            string folder = Path.Combine(Application.persistentDataPath, "playgames");
            Directory.CreateDirectory(folder);
            return folder;
        }

        // One line per board: id, a tab, the best score.
        private static Dictionary<string, long> ReadBests()
        {
            var bests = new Dictionary<string, long>();
            string file = Path.Combine(Folder(), "leaderboards.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int tab = line.LastIndexOf('\t');
                    if (tab >= 0)
                        bests[line.Substring(0, tab)] = long.Parse(line.Substring(tab + 1));
                }
            return bests;
        }

        private static void WriteBests(Dictionary<string, long> bests)
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, long> pair in bests)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(Path.Combine(Folder(), "leaderboards.txt"), lines);
        }

        private class SavedGameFile : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
            public string Description { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
        }

        // Saved games of the one local player: <data folder>/playgames/<name>, its played seconds in <name>.played.
        // A commit closes the file, as on the device.
        private class SavedGameClient : ISavedGameClient
        {
            private readonly PlayGamesPlatform platform;

            public SavedGameClient(PlayGamesPlatform platform)
            {
                this.platform = platform;
            }

            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                SdkFrames.Later(() =>
                {
                    if (!platform.signedIn)
                    {
                        SdkFrames.Say("playgames: saved game " + filename + " not opened: not signed in");
                        callback(SavedGameRequestStatus.AuthenticationError, null);
                        return;
                    }
                    string played = Path.Combine(Folder(), filename + ".played");
                    callback(SavedGameRequestStatus.Success, new SavedGameFile { IsOpen = true, Filename = filename,
                        TotalTimePlayed = File.Exists(played) ? TimeSpan.FromSeconds(int.Parse(File.ReadAllText(played))) : TimeSpan.Zero });
                });
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                SdkFrames.Later(() =>
                {
                    SavedGameRequestStatus status = Check(metadata, "read");
                    if (status != SavedGameRequestStatus.Success)
                    {
                        completedCallback(status, null);
                        return;
                    }
                    string file = Path.Combine(Folder(), metadata.Filename);
                    byte[] data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                    SdkFrames.Say("playgames: read saved game " + metadata.Filename + " (" + data.Length + " bytes)");
                    completedCallback(SavedGameRequestStatus.Success, data);
                });
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                SdkFrames.Later(() =>
                {
                    SavedGameRequestStatus status = Check(metadata, "written");
                    if (status != SavedGameRequestStatus.Success)
                    {
                        callback(status, null);
                        return;
                    }
                    var saved = (SavedGameFile)metadata;
                    File.WriteAllBytes(Path.Combine(Folder(), saved.Filename), updatedBinaryData);
                    saved.IsOpen = false;
                    // The description is kept only on this metadata object and never written to
                    // disk, so reopening the file brings none back; the real service stores it
                    // with the saved game.
                    if (updateForMetadata.UpdatedDescription != null)
                        saved.Description = updateForMetadata.UpdatedDescription;
                    if (updateForMetadata.UpdatedPlayedTime.HasValue)
                    {
                        saved.TotalTimePlayed = updateForMetadata.UpdatedPlayedTime.Value;
                        File.WriteAllText(Path.Combine(Folder(), saved.Filename + ".played"), ((int)saved.TotalTimePlayed.TotalSeconds).ToString());
                    }
                    SdkFrames.Say("playgames: wrote saved game " + saved.Filename + " (" + updatedBinaryData.Length + " bytes, \""
                        + saved.Description + "\", played " + (int)saved.TotalTimePlayed.TotalSeconds + " s)");
                    callback(SavedGameRequestStatus.Success, saved);
                });
            }

            private SavedGameRequestStatus Check(ISavedGameMetadata metadata, string what)
            {
                if (!platform.signedIn)
                {
                    SdkFrames.Say("playgames: saved game " + metadata.Filename + " not " + what + ": not signed in");
                    return SavedGameRequestStatus.AuthenticationError;
                }
                if (!metadata.IsOpen)
                {
                    SdkFrames.Say("playgames: saved game " + metadata.Filename + " not " + what + ": it is not open");
                    return SavedGameRequestStatus.BadInputError;
                }
                return SavedGameRequestStatus.Success;
            }
        }
    }
}
