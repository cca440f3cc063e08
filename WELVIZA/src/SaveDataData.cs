/*
 * Serializable save record holding its unique Id, the last location id, and lists of collected
 * items and tasks that start empty.
 */
using System;
using System.Collections.Generic;
using SolroLix.Preservation;

[Serializable]
public class SaveDataData : IUniqueUnit
{
    public int Id { get; set; }

    public int LastLocationId;
    public List<CollectedDataItem> Items = new List<CollectedDataItem>();
    public List<TaskInformation> Tasks = new List<TaskInformation>();
}
