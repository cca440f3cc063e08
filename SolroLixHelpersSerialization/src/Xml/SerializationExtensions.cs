/*
 * Extension methods that forward every call to one shared XMLSerializer, giving any object or
 * string XML conversion.
 */
using System.IO;

namespace SolroLix.Helpers.Serialization.Xml
{
    public static class SerializationExtensions
    {
        /// <summary>
        /// Created once and shared by all calls; XMLSerializer keeps no fields, so sharing carries
        /// no state between calls.
        /// </summary>
        static ISerializer _serializer = new XMLSerializer();

        public static string Serialize(this object target) => _serializer.Serialize(target);

        private static Stream ToStream(this string target) => _serializer.ToStream(target);

        public static T Deserialize<T>(this string serializedString) where T : class =>
            _serializer.Deserialize<T>(serializedString);

        public static object Deserialize(this string serializedString, System.Type type) => 
            _serializer.Deserialize(serializedString, type);

    }
}
