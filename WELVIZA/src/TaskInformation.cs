/*
 * Holds one task's saved progress as a serializable row whose id is an auto-incremented SQLite
 * primary key, alongside the group, quest and task ids, status and current amount.
 */
using SQLite4Unity3d;
using System;

[Serializable]
public class TaskInformation
{
	/// <summary>
	/// Row key. SaveData.UpdateTask and GetTaskById match task_id.
	/// </summary>
	[PrimaryKey, AutoIncrement]
	public int id { get; set; }
	public int questGroup_id { get; set; }
	public int quest_id { get; set; }
	public int task_id { get; set; }
	public int status { get; set; }
	public int currentAmount { get; set; }

	public override string ToString()
	{
		// The text leaves out id, so two rows differing only by key print the same.
		return string.Format("[MissionInformation: questGroup_id = {0}, quest_id = {1}, task_id = {2}, status = {3}, currentAmount = {4}]", questGroup_id, quest_id, task_id, status, currentAmount);
	}
}
