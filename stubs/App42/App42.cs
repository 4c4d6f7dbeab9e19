// Stand-in for the App42 cloud SDK (com.shephertz.app42.paas.sdk.csharp): a game server keeping games and scores in memory.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp
{
    /// <summary>Stand-in for App42's callback (implemented by the game).</summary>
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    /// <summary>Stand-in for App42's log switch.</summary>
    public static class App42Log
    {
        public static void SetDebug(bool isDebug)
        {
        }
    }

    /// <summary>Stand-in for App42's entry point: builds the services of the in-memory server.</summary>
    public static class App42API
    {
        public static void Initialize(string apiKey, string secretKey)
        {
            Debug.Log("App42 stand-in: initialised");
        }

        public static game.GameService BuildGameService()
        {
            return new game.GameService();
        }

        public static storage.StorageService BuildStorageService()
        {
            return new storage.StorageService();
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    /// <summary>Stand-in for App42's game with its score board.</summary>
    public class Game
    {
        private readonly List<Score> m_Scores = new List<Score>();
        private readonly string m_Name;
        private readonly string m_Description;

        internal Game(string name, string description)
        {
            m_Name = name;
            m_Description = description;
        }

        public IList<Score> GetScoreList()
        {
            return m_Scores;
        }

        /// <summary>Stand-in for App42's score entry.</summary>
        public class Score
        {
            private double m_Value;

            public FacebookProfile facebookProfile;

            public double GetValue()
            {
                return m_Value;
            }

            /// <summary>Stand-in for the social profile attached to a score.</summary>
            public class FacebookProfile
            {
                public string name;
                public string picture;
            }
        }
    }

    /// <summary>
    /// Stand-in for App42's game service: games live in memory for the process; each answer comes
    /// through the callback on a later frame.
    /// </summary>
    public class GameService
    {
        private static readonly Dictionary<string, Game> s_Games = new Dictionary<string, Game>();

        public void SetAdminKey(string adminKey)
        {
        }

        /// <summary>Creates a game; a name already taken is answered with an exception.</summary>
        public void CreateGame(string gameName, string gameDescription, App42CallBack callBack)
        {
            Later.Run(() =>
            {
                if (s_Games.ContainsKey(gameName))
                {
                    callBack.OnException(new Exception("Game with the name '" + gameName + "' already exists."));
                    return;
                }
                var game = new Game(gameName, gameDescription);
                s_Games[gameName] = game;
                callBack.OnSuccess(game);
            });
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    /// <summary>Stand-in for App42's storage service (nothing is stored through it).</summary>
    public class StorageService
    {
    }
}
