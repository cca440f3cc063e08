/*
 * Starts a quest line from an addressable reference through the QuestManager singleton when Space
 * is pressed. It then destroys its own GameObject, so the press is handled once.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using WELVIZA.Epochs;
using SolroLix.Helpers;


public class CutsceneQuestLineStarter : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    private QuestLinePrototype _questLineProto;
    [SerializeField]
    private AssetReferenceT<QuestLinePrototype> _questLineAssetReference;

    public void StartQuestLine()
    {
        // Forget discards the UniTask, so the quest start runs without this component awaiting it.
        SingletonMonoBehaviour<QuestManager>.Instance.StartQuestsAsync(_questLineAssetReference).Forget();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            StartQuestLine();
            Destroy(gameObject);
        }
    }

    private void OnValidate()
    {
    }
}
