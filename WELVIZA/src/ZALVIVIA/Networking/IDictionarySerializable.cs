/*
 * Default interface method that round-trips the object through JSON into a flat string dictionary.
 * Object or array values can't become strings and throw.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZALVIVIA.Networking
{
    public interface IDictionarySerializable
    {
        public Dictionary<string, string> GetSerializableDictionary()
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(
                JsonConvert.SerializeObject(
                    this)
            );
        }
    }
}
