/*
 * Singleton facade over persisted save data: the last location, collected item quantities and task
 * information. The data record is obtained lazily through a SaveDataController keyed by a fixed
 * id, with a default record carrying that id as fallback. Each setter or update first changes the
 * in-memory record, then calls SaveData on the controller. The single instance is created at
 * subsystem registration, before any scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;
using SolroLix.Helpers;
using JetBrains.Annotations;
using WELVIZA;
using WELVIZA.Preservation;

public class SaveData
{
    private const int UniqID = 666;
    [NonSerialized] private SaveDataController<SaveDataData> _dataController;

    public static SaveData Instance { get; private set; }

    SaveDataData Data
    {
        get
        {
            // The controller is built on first access, so _dataController exists only after Data
            // is read; each writer calls GetData before SaveData, which ensures this.
            if (_dataController.IsNullOrDefault())
            {
                _dataController = new SaveDataController<SaveDataData>(UniqID, CreateDefaultSettingData);
            }

            return _dataController.GetData();
        }
    }

    SaveData()
    {
    }

    /// <summary>
    /// Runs at subsystem registration, so Instance is recreated on each play start even when the
    /// editor skips domain reload.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void OnSubsystemRegistration()
    {
        Instance = new SaveData();
    }

    SaveDataData CreateDefaultSettingData()
    {
        return new SaveDataData
        {
            Id = UniqID
        };
    }

	public GameSceneSO LastLocation
	{
		get
		{
			return SceneManager.Instance.GetSceneByID(GetData().LastLocationId);
		}

		set
		{
			// Only the scene's id is stored, and value must be non-null since its Id is read.
			GetData().LastLocationId = value.Id;

			_dataController.SaveData();
		}
	}

	[Obsolete("Instead use [GetItemById] or [UpdateItem]")]
	public IEnumerable<CollectedDataItem> collectedDataItems
	{
		get { return GetData().Items; }
	}

	[CanBeNull]
	public CollectedDataItem GetItemById(int id)
	{
		return GetData().Items.FirstOrDefault(i => i.itemId == id);
	}

	public void UpdateItem(CollectedDataItem item)
	{
		// Matches on itemId, not the row id: an unknown item is appended, and a known one is
		// replaced in place, keeping its position.
		int index = GetData().Items.FindIndex(i => i.itemId == item.itemId);
		if (index < 0)
			GetData().Items.Add(item);
		else
			GetData().Items[index] = item;
		_dataController.SaveData();
	}

	[Obsolete("Instead use [GetTaskById] or [UpdateTask]")]
	public IEnumerable<TaskInformation> missionsInformation
	{
		get { return GetData().Tasks; }
	}
	
	public TaskInformation GetTaskById(int id)
	{
		return GetData().Tasks.FirstOrDefault(i => i.task_id == id);
	}
    
	/// <summary>
	/// Replaces the entry whose task_id matches item.task_id, as GetTaskById finds it, or just adds
	/// the item when none matches.
	/// </summary>
	public void UpdateTask(TaskInformation item)
	{
		List<TaskInformation> tasks = GetData().Tasks;
		// When a match exists, the replacement goes to the end of the list, unlike UpdateItem,
		// which keeps the entry's position.
		tasks.Remove(tasks.FirstOrDefault(i => i.task_id == item.task_id));
		tasks.Add(item);
		_dataController.SaveData();
	}

	SaveDataData GetData()
	{
		return Data;
	}
}
