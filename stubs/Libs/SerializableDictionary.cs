// Stand-in for the community SerializableDictionary<TKey,TValue> (an inspector-serializable Dictionary): a plain
// Dictionary subclass.
using System;
using System.Collections.Generic;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
