/*
 * The states a shop element can take; NONE is zero.
 */
namespace WELVIZA.MasterGame.Furniture
{
    public enum ShopElementState
    {
        NONE,
        Exist,
        Lock,
        CanBuy,
        CanNotBuy_NotEnought
    }
}
