/*
 * Four outcomes: right or wrong element, each collected or destroyed.
 */
namespace WELVIZA.Minigames.EggCatching
{
    public enum ImpactType
    {
        RightElementCollect,
        RightElementDestroy,
        WrongElementCollect,
        WrongElementDestroy,
    }
}
