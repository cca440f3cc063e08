/*
 * Bridges the local preservation manager and the server through CrutchRequestHelper. Start finds
 * the manager and, if it is a CrutchPreservationManager, hooks each item it saves so that SaveItem
 * forwards the id and data to the server. LoadingAllSaves is a coroutine that asks the server for
 * the player's stored items and fills PlayerProfile with the returned id and name. It then
 * rebuilds the items into one serialized list, hands it to SaveAll and calls LoadAll. Server
 * results in both directions are only logged.
 */
using WELVIZA.Networking.ClientData;
using WELVIZA.Networking.Helpers;

namespace WELVIZA
{
    using ZALVIVIA.Networking;
    using Newtonsoft.Json;
    using System;
    using WELVIZA.Preservation;
    using SolroLix.Extensions;
    using SolroLix.Helpers.Serialization.Xml;
    using SolroLix.Preservation;
    using UnityEngine;

    public class CrutchSaver : MonoBehaviour
    {
        /// <summary>
        /// Stays null when the active manager is of another type, and LoadingAllSaves then ends at
        /// once.
        /// </summary>
        private CrutchPreservationManager crutchPreservationManager;
        private CrutchRequestHelper helper;

        private void Start()
        {
            helper = new CrutchRequestHelper();
            if (PreservationExtensions.GetManager() is CrutchPreservationManager saver)
            {
                crutchPreservationManager = saver;
                crutchPreservationManager.onItemSaved += SaveItem;
            }
        }

        private void SaveItem(int id, string data)
        {
            CrutchRequestHelper.SaveData save = new CrutchRequestHelper.SaveData()
            {
                ingame_id = id,
                data = data
            };
            // Success and failure are only written to the log, and nothing is retried.
            helper.SendGlobalInfo(save, success =>
                {
                    Debug.Log(success.ToString());
                }, error =>
                {
                    Debug.LogError(error.ToString());
                });
        }

        /// <summary>
        /// Returns early when cloth is null or empty, because CreateSavedData gives null for it.
        /// </summary>
        private void Save(string cloth)
        {
            var data = CreateSavedData(cloth);
            if (data.IsNullOrDefault())
            {
                return;
            }
            helper.SendGlobalInfo(data, success =>
                {
                    Debug.Log(success.ToString());
                }, error =>
                {
                    Debug.LogError(error.ToString());
                });
        }

        private PlayerCustomizationData CreateSavedData(string cloth)
        {
            if (String.IsNullOrEmpty(cloth))
            {
                return null;
            }
            // The cloth name is wrapped in EpochCustomizationData and stored as a JSON string in
            // the customization field.
            return new PlayerCustomizationData()
            {
                customization = JsonConvert.SerializeObject(new CustomizationSO.EpochCustomizationData()
                {
                    Cloth = cloth
                })
            };
        }

        public System.Collections.IEnumerator LoadingAllSaves()
        {
            if (crutchPreservationManager.IsNullOrDefault())
            {
                yield break;
            }

            // Either callback sets this to false. Until then the loop at the end yields one frame
            // at a time, so a caller that yields on this coroutine waits for the server answer.
            bool wait = true;

            helper.GetGlobalInfoNew(data =>
            {
                // Cleared first, so a bad answer cannot keep the start waiting.
                wait = false;
                if (!data.IsNullOrDefault())
                {
                    PlayerProfile.Instance.PlayerId = data.player_id;
                    PlayerProfile.Instance.SetName(data.first_name, data.last_name, string.Empty);
                    var list = new SerializedList<SerializedObject>();
                    // Each raw entry is tried first as MultipleSerializedObject, then as
                    // SerializedObject. A successful second parse overwrites the first, a failed
                    // one keeps it, and if both fail null is added to the list.
                    foreach (var saveItem in data.raw_data)
                    {
                        try
                        {
                            SerializedObject tempItem = null;
                            try
                            {
                                tempItem = saveItem.Deserialize<MultipleSerializedObject>();
                            }
                            catch (Exception)
                            {
                                //do nothing
                            }

                            try
                            {
                                tempItem = saveItem.Deserialize<SerializedObject>();
                            }
                            catch (Exception)
                            {
                                //do nothing
                            }
                            list.Items.Add(tempItem);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                    // The rebuilt list is stored through SaveAll as one serialized value, and then
                    // LoadAll is called.
                    crutchPreservationManager.SaveAll(list.Serialize());
                    crutchPreservationManager.LoadAll();
                }
            }, error =>
            {
                Debug.LogError(error.ToString());
                wait = false;
            });
            while (wait)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Follows data, player_epoch and customization in turn, returning null at the first
        /// missing link and otherwise the Cloth string.
        /// </summary>
        private string GetSavedData(EpochData data)
        {
            if (data.IsNullOrDefault())
            {
                return null;
            }
            var epoch = data.player_epoch;
            if (epoch.IsNullOrDefault())
            {
                return null;
            }
            var customization = epoch.customization;
            if (customization.IsNullOrDefault())
            {
                return null;
            }
            return customization.Cloth;
        }
    }
}
