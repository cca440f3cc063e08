using System.Collections.Generic;
using WELVIZA.QuestSystem;
using WELVIZA.Quests;

/// <summary>
/// Optional quest of a location; its completion is read from its saved progress.
/// </summary>
public class HiddenQuestPrototype : QuestPrototype
{
    public bool IsCompleted => new QuestProgressController<QuestLineData>(Id).GetQuestData().IsCompleted;

    public IEnumerable<TaskPrototype> AllTask => GetCollection();
}
