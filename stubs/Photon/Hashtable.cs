// Stand-in for ExitGames.Client.Photon (Photon3Unity3D): Hashtable, DebugLevel.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    // A missing key reads as null, as Photon's Hashtable does.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        // Photon's merge: a null value removes the key.
        internal void Merge(Hashtable props)
        {
            if (props == null) return;
            foreach (var kv in props)
            {
                if (kv.Value == null) Remove(kv.Key);
                else base[kv.Key] = kv.Value;
            }
        }
    }

    public enum DebugLevel { ERROR = 1 }
}
