/*
 * Wrapper over System.Xml.Serialization.XmlSerializer that turns objects into XML strings and
 * back, with typed and type-name overloads for reading.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace WELVIZA.Preservation
{
    public class XmlSerializer:ISerializer
    {
        public string Serialize(object target)
        {
            // Uses the runtime type of target, so a null target throws NullReferenceException
            // here.
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(target.GetType());
            string xml;
            using (var sww = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(sww))
                {
                    xmlSerializer.Serialize(writer, target);
                    // StringWriter reports UTF-16, so the XML declaration names utf-16 encoding.
                    xml = sww.ToString();
                }
            }
            return xml;
        }
        
        private Stream ToStream(string @this)
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            writer.Write(@this);
            writer.Flush();
            // Rewinds so a reader starts from the first byte; the StreamWriter is left undisposed,
            // since disposing it would close the returned stream.
            stream.Position = 0;
            return stream;
        }
        
        public object Deserialize(string serializedString, Type type)
        {
            if (string.IsNullOrEmpty(serializedString))
            {
                return null;
            }
            
            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(type);
            object obj;
            // DOCTYPE declarations make the reader throw, and no external resources are resolved.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = new StringReader(serializedString))
            using (var xmlReader = XmlReader.Create(reader, settings))
            {
                obj = xmlSerializer.Deserialize(xmlReader);
            }
            return obj;
        }
        
        public T Deserialize<T>(string serializedString) where T : class
        {
            return (T)Deserialize(serializedString, typeof(T));
        }

        public object Deserialize(string serializedString, string type)
        {
            // Type.GetType returns null for a name it cannot resolve, which makes the
            // XmlSerializer constructor throw.
            return Deserialize(serializedString, Type.GetType(type));
        }
    }
}
