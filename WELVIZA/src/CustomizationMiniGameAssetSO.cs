/*
 * Describes one mini-game choice: a right-answer flag, boy and girl cloth sprites and names, a
 * helper speech, and two customization assets that OpenAssets opens with one shared equip flag.
 */
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Helper;

public class CustomizationMiniGameAssetSO : GameAssetPrototype
{
    public bool isRightChoice;

    public Sprite clothBoySprite, clothGirlSprite;
    
    public string clothBoyName, clothGirlName;
    public CustomizationAssetSO customizationBoyAssetSo, customizationGirlAssetSo;

    public HelperSpeechSO helperSpeechAsset;

    public void OpenAssets(bool equip)
    {
        customizationBoyAssetSo.OpenAsset(equip);
        customizationGirlAssetSo.OpenAsset(equip);
    }
}
