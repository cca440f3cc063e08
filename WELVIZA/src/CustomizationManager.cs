/*
 * A singleton that owns the shared CustomizationSO. While enabled it subscribes to epoch-change
 * messages and passes each message's ID to the SO's SelectEpoch. On Start it applies the SO's
 * stored gender again, with false as the second argument.
 */
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Helpers;

public class CustomizationManager : SingletonMonoBehaviour<CustomizationManager>
{
   [SerializeField] private CustomizationSO _customizationSO;
   
   private System.IDisposable _disposable;

   public CustomizationSO CustomizationSO => _customizationSO;

   public void OnEnable()
   {
      _disposable = MessageUtility.Subscribe<EpochChangedMessage>(OnMessage);
   }
    
   public void OnDisable()
   {
      _disposable?.Dispose();
      _disposable = null;
   }

   void Start()
   {
      _customizationSO.SetGender(_customizationSO.gender, false);
   }

   private void OnMessage(EpochChangedMessage message)
   {
      SetEpochCustomization(message.ID);
   }
   
   private void SetEpochCustomization(int id)
   {
      _customizationSO.SelectEpoch(id);
   }

   /// <summary>
   /// Slot keys used by the dressing room's dictionaries, the slot buttons and the customization
   /// assets.
   /// </summary>
   [System.Serializable]
   public enum SlotName
    {
        Hair,
        Eyes,
        Cloth,
        Base
    }
}
