/*
 * A window that, on Initialize, shows one collection assigned in the inspector as a single panel
 * under the container, and creates nothing when none is assigned. The panel is not kept, and
 * unlike CollectionWindow it has no epoch filtering.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Windows;

public class TutorialCollectionWindow : BaseWindow
{
   [SerializeField] private GameObject collectionPanelPrefab;
   [SerializeField] private RectTransform container;
   [SerializeField] private CollectionPrototype _collectionPrototype;

   public override void Initialize()
   {
      base.Initialize();
      CreateCollectionPanelFromModel(_collectionPrototype);
   }

   private void CreateCollectionPanelFromModel(CollectionPrototype collectionPrototype)
   {
      if (collectionPrototype == null) return;

      GameObject itemInstance = Instantiate(collectionPanelPrefab, container);
      CollectionPanelUI panel = itemInstance.GetComponent<CollectionPanelUI>();
      panel.SetAssetModel(collectionPrototype);
   }
   
}
