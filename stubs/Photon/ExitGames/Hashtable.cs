// Stand-in for Photon's ExitGames.Client.Photon.Hashtable (the key/value table of custom properties).
using System.Collections;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable()
        {
        }

        public Hashtable(IDictionary<object, object> other) : base(other)
        {
        }

        /// <summary>Like Photon's table, enumerating gives DictionaryEntry items.</summary>
        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> kv in (Dictionary<object, object>)this)
            {
                yield return new DictionaryEntry(kv.Key, kv.Value);
            }
        }

        /// <summary>Like Photon's table: a missing key reads as null instead of throwing.</summary>
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
