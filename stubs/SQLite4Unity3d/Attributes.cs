// Stand-in for SQLite4Unity3d: the two column attributes the game's records carry.
using System;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Property)] public sealed class PrimaryKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class AutoIncrementAttribute : Attribute { }
}
