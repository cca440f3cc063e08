/*
 * Immutable message holding a FurniturePrototype reference; the constructor stores it as given, so
 * subscribers receive that exact object.
 */
using WELVIZA.MasterGame;

namespace WELVIZA.Messages
{
    public readonly struct FurniturePrototypeBuyMessage : IMessage
    {
        public readonly FurniturePrototype FurniturePrototype;

        public FurniturePrototypeBuyMessage(FurniturePrototype furniturePrototype)
        {
            FurniturePrototype = furniturePrototype;
        }
    }
}
