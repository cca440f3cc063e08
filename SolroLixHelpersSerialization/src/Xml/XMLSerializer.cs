/*
 * Converts objects to XML text and back with the framework XmlSerializer, building a new one per
 * call for the runtime or requested type. The generic Deserialize casts the result of the
 * Type-based overload, so null or empty input yields null. ToStream copies a string into a rewound
 * memory stream.
 */
using System.IO;

namespace SolroLix.Helpers.Serialization.Xml
{
    public class XMLSerializer : ISerializer
    {
        public string Serialize(object target)
        {
            // Uses the runtime type, so a derived object serializes as itself; a null target
            // throws at GetType.
            var serializer = new System.Xml.Serialization.XmlSerializer(target.GetType());
            using (StringWriter stringWriter = new StringWriter())
            {
                using (var xmlWriter = System.Xml.XmlWriter.Create(stringWriter))
                {
                    serializer.Serialize(xmlWriter, target);
                    return stringWriter.ToString();
                }
            }
        }

        public Stream ToStream(string @this)
        {
            var stream = new MemoryStream();
            // The writer is not disposed, since disposing it would also close the returned stream.
            var writer = new StreamWriter(stream);
            writer.Write(@this);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public T Deserialize<T>(string serializedString) where T : class
        {
            return (T) Deserialize(serializedString, typeof(T));
        }

        public object Deserialize(string serializedString, System.Type type)
        {
            // Always return null if we don't have a string
            if (string.IsNullOrEmpty(serializedString))
            {
                return null;
            }

            var deserializer = new System.Xml.Serialization.XmlSerializer(type);

            // Dispose of the reader at the first chance
            using (var reader = new StringReader(serializedString))
            {
                return deserializer.Deserialize(reader);
            }
        }
    }
}
