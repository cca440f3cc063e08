/*
 * Generic wrapper that serializes a list under a "list" root holding an "items" element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolroLix.Helpers.Serialization.Xml
{
    [System.Serializable]
    [XmlRoot("list")]
    public class SerializedList<T>
    {
        [XmlArray("items")]
        public List<T> Items = new List<T>();
    }
}
