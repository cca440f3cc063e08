/*
 * Base asset definition for scenes, mini-games, rewards and world objects. It holds an id, name,
 * title, description, sprite and prefab, set in the inspector or through the Initialize overloads.
 * The id has no public setter, so in code it changes only through Initialize. GetCollectionData
 * formats the name and id into one line for listing.
 */
using UnityEngine;
using WELVIZA.Architecture;

[System.Serializable]
public class GameAssetPrototype : BaseScriptableObject, IGameAsset
{
    [SerializeField]
    protected Sprite sprite;
    [SerializeField]
    protected int id;
    [SerializeField]
    protected string assetName;
    [SerializeField]
    protected string title;
    [SerializeField, TextArea]
    protected string description;
    [SerializeField]
    protected GameObject prefab;

    public int Id { get => id; }
    public string AssetName { get => assetName; set => assetName = value; }
    public Sprite Sprite { get => sprite; set => sprite = value; }
    public string Title { get => title; set => title = value; }
    public string Description { get => description; set => description = value; }
    public GameObject Prefab { get => prefab; set => prefab = value;}
    
    /// <summary>
    /// Sets only the id; every other field keeps its serialized value.
    /// </summary>
    public void Initialize(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Sets every field except the prefab.
    /// </summary>
    public void Initialize(int id, string assetName, string title, string description, Sprite sprite)
    {
        this.id = id;
        this.assetName = assetName;
        this.title = title;
        this.description = description;
        this.sprite = sprite;
    }

    /// <summary>
    /// Empty hook for Unity's Reset; subclasses override it to fill defaults when the asset is
    /// reset in the editor.
    /// </summary>
    protected virtual void Reset()
    {
    }

    public string GetCollectionData()
    {
        // The leading newline makes appended results stack one per line, e.g.
        // "\nNAME:[Key]=ID:[3]".
        return string.Format(
            "\nNAME:[{0}]=ID:[{1}]",
            AssetName,
            Id);
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        CheckAssetName();
    }

    private void CheckAssetName()
    {
    }
}
