// Stand-in for the SerializedDictionary package (global namespace): a Dictionary that Unity's serializer keeps.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
