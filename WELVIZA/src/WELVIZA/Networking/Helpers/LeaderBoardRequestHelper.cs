/*
 * Reads and writes mini-game leaderboards. A game is identified by a string. Reading fills the
 * path placeholder with it; writing sends it in a form together with the score. The nested classes
 * describe the leaderboard answer: a list of leaders, each with player info and a score.
 */
using ZALVIVIA.Networking;
using System;
using System.Collections.Generic;
using static WELVIZA.Networking.Helpers.LeaderBoardRequestHelper;

namespace WELVIZA.Networking.Helpers
{
    public class LeaderBoardRequestHelper : BaseRequestHelper
    {
        /// <summary>
        /// Form body for score submission. The score travels as text, so 120 is sent as "120".
        /// </summary>
        private struct SetScoreSimpleForm : IDictionarySerializable
        {
            public string identifier;
            public string value;
        }

        public enum LeaderBoardGame
        {
            NONE,
            Basketball,
            FindWords,
            Memory,
            Quiz
        }

        public class LeaderBoardPlayerData
        {
            public int player_id { get; set; }
            public string nickname { get; set; }
            public string avatar { get; set; }
        }

        public class LeaderData
        {
            public LeaderBoardPlayerData player { get; set; }
            public int score { get; set; }
        }

        public class LeaderBoardData
        {
            /// <summary>
            /// Starts as an empty list, so a new instance has no leaders instead of a null list.
            /// </summary>
            public List<LeaderData> leaders { get; set; } = new();
        }


        public void GetLeaderBoard(string game, Action<LeaderBoardData> callback, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            var serverRequestData = GetLeaderBoardRequestData();


            // The game string is given to the factory along with the "/score/leaders/{0}"
            // template.
            var request = _requestFactory.CreateServerRequest(serverRequestData, game);

            LateUpdate?.Invoke(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        public void SetLeaderBoardScore(string game, int score, Action<PutMethodAnswer> callback, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            var serverRequestData = SetLeaderBoardRequestData();

            // No extra argument is passed. The game is carried in the form body instead of the
            // path.
            var request = _requestFactory.CreateServerRequest(serverRequestData);

            // Filled before LateUpdate, so the caller can still change the form fields.
            RequestHelperFactory.AddSimpleForm(request, new SetScoreSimpleForm() { identifier = game, value = score.ToString() });

            LateUpdate?.Invoke(request);

            _networkManager.AddRequest(request, callback, failure);
        }

        private ServerRequestData GetLeaderBoardRequestData()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.GET,
                Path = "/score/leaders/{0}"
            };
        }

        private ServerRequestData SetLeaderBoardRequestData()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.PUT,
                Path = "/player/score"
            };
        }
    }
}
