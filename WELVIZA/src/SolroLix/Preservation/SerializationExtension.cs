/*
 * Defines the entry shape kept in the save list and builds entries from objects. Each entry holds
 * the object's runtime type name, its own serialized text and a version string, plus an Id when
 * the object is an IUniqueUnit.
 */
using System.Xml.Serialization;
using SolroLix.Helpers.Serialization.Xml;

namespace SolroLix.Preservation
{
    /// <summary>
    /// XmlInclude lets a serializer built for SerializedObject also write and read
    /// MultipleSerializedObject entries in the same list.
    /// </summary>
    [XmlRoot("object")]
    [XmlInclude(typeof(MultipleSerializedObject))]
    [System.Serializable]
    public class SerializedObject
    {
        [XmlAttribute("type")]
        public string Type;

        [XmlAttribute("data")]
        public string Data;

        [XmlAttribute("app_version")]
        public string AppVersion;
    }

    [XmlRoot("multiple_object")]
    [System.Serializable]
    public class MultipleSerializedObject : SerializedObject
    {
        [XmlAttribute("id")]
        public int Id;
    }

    public static class SerializationExtension
    {
        public static SerializedObject GenerateSerializedData(object data)
        {
            // Every entry built through this overload carries version "0.0.1".
            return GenerateSerializedData(data, "0.0.1");
        }

        public static SerializedObject GenerateSerializedData(object data, string version)
        {
            SerializedObject saveItem;
            if (data is IUniqueUnit iUnique)
            {
                // Type holds ToString of the runtime type, without assembly name; loaders resolve
                // it with Type.GetType.
                saveItem = new MultipleSerializedObject
                {
                    Type = data.GetType().ToString(),
                    Data = data.Serialize(),
                    Id = iUnique.Id,
                    AppVersion =  version
                    
                };
            }
            else
            {
                saveItem = new SerializedObject
                {
                    Type = data.GetType().ToString(),
                    Data = data.Serialize(),
                    AppVersion = version
                };
            }

            return saveItem;
        }
    }
}
