/*
 * Maps a pair of keys to a value by nesting an inner T2-to-T3 dictionary under each T1 key.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1,T2,T3> : Dictionary<T1, Dictionary<T2,T3>>
{
    public MultiKeyDictionary()
    {

    }
    public new Dictionary<T2,T3> this[T1 key]
    {
        get
        {
            // Reading a missing outer key adds an empty inner dictionary, so the indexer never
            // returns null.
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> v;
            TryGetValue(key, out v);
            return v;
        }
    }

    public bool ContainsKey (T1 key1, T2 key2)
    {
        Dictionary<T2, T3> d;
        TryGetValue(key1, out d);
        if (d == null)
            return false;
        return d.ContainsKey(key2);
    }

}
