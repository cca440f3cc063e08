/*
 * Saved per-achievement record; XmlInclude lets XML serialization handle the list-of-ids subclass
 * wherever this base type appears.
 */
using System;
using System.Xml.Serialization;

namespace WELVIZA.Achievements
{
    [Serializable,
     XmlInclude(typeof(ListIdsAchievementData))]
    public class AchievementData
    {
        public int Id;
        public StatusAchievement Status { get; set; }
        public int Progress;

        public virtual int Count => Progress;
    }
}
