/*
 * Contract for turning objects into strings and back, plus wrapping a string in a stream.
 */
using System.IO;

namespace SolroLix.Helpers.Serialization
{
    public interface ISerializer
    {
        string Serialize(object target);

        Stream ToStream(string @this);

        T Deserialize<T>(string serializedString) where T : class;

        object Deserialize(string serializedString, System.Type type);
    }
}
