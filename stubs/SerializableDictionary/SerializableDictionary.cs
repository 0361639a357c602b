// Stand-in for the SerializableDictionary asset: a plain Dictionary that the scene fills.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
