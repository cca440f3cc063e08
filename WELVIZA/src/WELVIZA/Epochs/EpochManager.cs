/*
 * Builds one EpochController per epoch prototype in the references asset and pairs each with the
 * server record whose ingame_id equals the prototype Id. It then answers lookups over those
 * controllers. Start runs Initialize as a coroutine, which sends the epoch list request and
 * subscribes to window-opened messages. It then waits frame by frame until either request callback
 * fires, and only after that does it build the controllers. When the epoch selection window opens,
 * it is given the prototypes in controller order. Lookups find a controller by id, the epoch
 * owning a quest line, or a quest element through nested quest collections; OnDestroy ends the
 * message subscription.
 */
using ZALVIVIA.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Networking.Helpers;
using WELVIZA.QuestSystem;
using SolroLix.Extensions;
using SolroLix.Helpers;

namespace WELVIZA.Epochs
{
    public class EpochManager : SingletonMonoBehaviour<EpochManager>, IEpochManager
    {
        [SerializeField] private EpochReferencesSO _references;

        /// <summary>
        /// Subscription made in Initialize, disposed and cleared in OnDestroy.
        /// </summary>
        private IDisposable _disposable;
        /// <summary>
        /// Created in Initialize before the wait but filled only after the request answers, so it
        /// stays empty while the wait lasts.
        /// </summary>
        private List<EpochController> _epochControllers;

        private IEnumerator Start()
        {
            yield return Initialize();
        }

        private void OnDestroy()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        private IEnumerator Initialize()
        {
            EpochRequestHelper epochRequestHelper = new EpochRequestHelper();

            EpochList epochList = null;
            bool wait = true;
            // Both callbacks clear wait. On an error epochList stays null, and every controller
            // is then built with null data.
            epochRequestHelper.GetEpochsList(data =>
            {
                epochList = data;
                wait = false;
            }, error =>
            {
                wait = false;
            });

            _disposable = MessageUtility.Subscribe<WindowOpenedMessage>(OnMessage);

            var epochPrototypes = _references.Prototypes;

            _epochControllers = new List<EpochController>(epochPrototypes.Count());

            // A single WaitForEndOfFrame instance is reused for every frame of the wait.
            var yieldWait = new WaitForEndOfFrame();

            while (wait)
            {
                yield return yieldWait;
            }

            foreach (var agePrototype in epochPrototypes)
            {
                // Matching is by ingame_id equal to the prototype Id. A prototype the server does
                // not list gets null data.
                var epochData = epochList?.epoches.FirstOrDefault(e => e.ingame_id == agePrototype.Id);
                EpochController epochController = new EpochController(agePrototype, epochData);
                _epochControllers.Add(epochController);
            }

            yield return null;
        }

        private void OnMessage(WindowOpenedMessage message)
        {
            if (!(message.Window is EpochSelectionWindow selectionWindow))
            {
                return;
            }

            // Prototypes arrive in the order of the references asset, since controllers were added
            // in that order.
            selectionWindow.Initialize(_epochControllers.Select(controller => controller.GetPrototype()));
        }

        public IEnumerable<EpochController> GetAllControllers()
        {
            return _epochControllers;
        }

        public EpochController GetControllerById(int prototypeId)
        {
            // First controller with that id, or null when none matches.
            return _epochControllers.FirstOrDefault(e => e.Id == prototypeId);
        }

        public EpochPrototype GetPrototypeByQuestLineId(int questLinePrototypeId)
        {
            // Takes the first epoch whose prototype lists a quest line with this id; the ?. yields
            // null when no epoch has it.
            return _epochControllers.FirstOrDefault(epochController => epochController.GetPrototype().GetQuestLines().Select(q => q.Id).Contains(questLinePrototypeId))?.GetPrototype();
        }

        /// <summary>
        /// Searches each epoch prototype that is an IQuestCollection in turn and returns the first
        /// element found at any depth, or null when none matches.
        /// </summary>
        public object GetPrototypeById(int questElementId)
        {
            foreach (EpochController epochController in _epochControllers)
            {
                var gameAsset = epochController.GetPrototype();
                if (gameAsset is not IQuestCollection collection)
                {
                    continue;
                }

                var asset = GetPrototypeById(collection, questElementId);
                if (!asset.IsNullOrDefault())
                {
                    return asset;
                }
            }

            return null;
        }

        /// <summary>
        /// Checks every direct child's Id before descending into children that are themselves
        /// collections, so within one collection a direct child wins over deeper matches. For
        /// example, an id held only by a grandchild is found after all direct children have missed.
        /// </summary>
        private object GetPrototypeById(IQuestCollection collection, int questElementId)
        {
            var all = collection.GetCollection();

            var searched = all.FirstOrDefault(p => p.Id == questElementId);

            if (!searched.IsNullOrDefault())
            {
                return searched;
            }

            foreach (var gameAsset in all)
            {
                if (gameAsset is not IQuestCollection nextCollection)
                {
                    continue;
                }

                var result = GetPrototypeById(nextCollection, questElementId);
                if (!result.IsNullOrDefault())
                {
                    return result;
                }
            }

            return null;
        }
    }
}
