/*
 * Queues a POST that raises one currency by a given amount for the player's latest quest line. The
 * currency type selects the endpoint. The quest line comes from LastQuestLineObserver, and the
 * amount is sent as a simple form.
 */
using ZALVIVIA.Networking;
using System;
using WELVIZA.Currencies;
using SolroLix.Helpers;
using static WELVIZA.Networking.Helpers.CurrenciesRequestHelper;

namespace WELVIZA.Networking.Helpers
{
    public class CurrenciesRequestHelper : BaseRequestHelper
    {
        /// <summary>
        /// Form body for the increment request; its single field carries the amount to add.
        /// </summary>
        public struct CurrencyData : IDictionarySerializable
        {
            public int amount;
        }

        /// <summary>
        /// Only Currency.KnowledgeMagic has an endpoint. Any other currency returns at once:
        /// nothing is sent, and neither callback nor failure is invoked.
        /// </summary>
        public void SendIncrementCurrency(Currency currencyType, int addValue, Action<PutMethodAnswer> callback, Action<ServerError> failure, Action<Proyecto26.RequestHelper> LateUpdate = null)
        {
            ServerRequestData serverRequestData;

            switch (currencyType)
            {
                case Currency.KnowledgeMagic:
                    serverRequestData = IncrementKnowledgeMagicRequestData();
                    break;
                default:
                    return;
            }

            var lastQuestLine = SingletonMonoBehaviour<LastQuestLineObserver>.Instance.GetLastQuestLine();
            // The last quest line is given to the factory together with a path template whose {0}
            // placeholder stands for a quest line.
            var request = _requestFactory.CreateServerRequest(serverRequestData, lastQuestLine);

            // The amount is attached before LateUpdate runs, so the caller sees and may change the
            // complete request.
            RequestHelperFactory.AddSimpleForm(request, new CurrencyData() { amount = addValue });

            LateUpdate?.Invoke(request);
            _networkManager.AddRequest(request, callback, failure);
        }

        private ServerRequestData IncrementKnowledgeMagicRequestData()
        {
            return new ServerRequestData
            {
                Method = HttpMethod.POST,
                Path = "/player/quest-lines/{0}/knowledge-magic/increment"
            };
        }
    }
}
