/*
 * Gives game objects an id, name, title and description taken from a prototype asset. Setting
 * AssetModel stores the model, copies those values into the cached properties and renames the
 * GameObject to the asset name. Start does the same for a model assigned in the inspector. In the
 * editor, a prototype placed in the untyped field is copied into the typed field only when it is a
 * T; otherwise the field is cleared and an error is logged.
 */
using UnityEngine;
using WELVIZA.Architecture;

public interface IGameAsset
{
	int Id { get; }
	string AssetName { get; }
	string Title { get; }
	string Description { get; }
}

public class GameAsset<T> : BaseMonoBehaviour, IGameAsset where T : GameAssetPrototype
{
	[SerializeField]
	private GameAssetPrototype assetModel;
	
	[SerializeField]
	private T _assetModel;

	public int Id { get; private set; }

	public string AssetName { get; private set; }

	public string Title { get; private set; }

	public string Description { get; private set; }

	public virtual T AssetModel
	{
		get { return _assetModel; }
		set
		{
			_assetModel = value;
			UpdateGameObjectByModel();
		}
	}

	protected virtual void Start()
	{
		// A model assigned in the inspector bypasses the setter, so the cached fields are filled here.
		if (AssetName == null)
		{
			UpdateGameObjectByModel();
		}
	}

	protected virtual void UpdateGameObjectByModel()
	{
		// With no model, the cached values and the GameObject name are left as they were.
		if (AssetModel == null)
			return;

		Id = AssetModel.Id;
		AssetName = AssetModel.AssetName;
		name = AssetModel.AssetName;
		Title = AssetModel.Title;
		Description = AssetModel.Description;
	}
	
	protected override void OnEditorValidate()
	{
		base.OnEditorValidate();

		// The untyped field lets the inspector accept any GameAssetPrototype; the type check below
		// decides whether it can be used.
		if (assetModel != null)
		{
			if (assetModel is T model)
			{
				_assetModel = model;
				return;
			}

			assetModel = null;
			Debug.LogError($"This component must contain only [{typeof(T)}] prototype", this);
		}
	}
}
