/*
 * Turns objects into strings and back; Deserialize takes the target Type.
 */
using System;

namespace WELVIZA.Preservation
{
    public interface ISerializer
    {
        string Serialize(object target);
        object Deserialize(string serializedString, Type type);
    }
}
