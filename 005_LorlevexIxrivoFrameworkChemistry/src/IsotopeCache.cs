/*
 * Keeps Iso objects in memory, grouped first by ChId and then by an integer key, behind one shared
 * Instance. Write files each isotope under its own iso.Key, while Contains and Read build the key
 * with ChHelper.GetKey(chId, a, level), so a lookup only finds an isotope whose Key was built the
 * same way. Count tallies successful writes and HitCount tallies reads that found an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    internal class IsotopeCache
    { 
        private readonly Dictionary<ChId, Dictionary<int, Iso>> IsoCache = new Dictionary<ChId, Dictionary<int, Iso>>();
        internal static readonly IsotopeCache Instance = new IsotopeCache();
        public IEnumerable<Iso> All
        {
            get
            {
                // Flattens the nested dictionaries into a single lazy sequence of every cached
                // Iso.
                return IsoCache.SelectMany(kvp => kvp.Value, (kvp, kvp2) => kvp2.Value);
            }
        }

        public int Count 
        {
            get;
            private set;
        }

        public int HitCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Yields nothing for a ChId that has never been written.
        /// </summary>
        public IEnumerable<Iso> GetIsotopes(ChId chId)
        {
            Dictionary<int, Iso> isos;
            if (IsoCache.TryGetValue(chId, out isos))
            {
                foreach (var iso in isos.Values)
                {
                    yield return iso;
                }
            }
        }
        
        /// <summary>
        /// Dictionary.Add throws when the same key is written twice under one ChId, and Count is
        /// then not increased.
        /// </summary>
        public void Write(Iso iso)
        {
            ChId chId = iso.ChId;
            if (IsoCache.ContainsKey(chId))
            {
                IsoCache[chId].Add(iso.Key, iso);
            }
            else
            {
                IsoCache.Add(chId, new Dictionary<int, Iso> { { iso.Key, iso } });
            }

            Count++;
        }
        
        public bool Contains(ChId chId, int a, int lvl = 0)
        {
            if (!IsoCache.ContainsKey(chId))
            {
                return false;
            }

            int key = ChHelper.GetKey(chId, a, lvl);
            return IsoCache[chId].ContainsKey(key);
        }

        /// <summary>
        /// Scans every cached isotope until the predicate first matches.
        /// </summary>
        public bool Contains(Predicate<Iso> predicate)
        {
            return All.Any(iso => predicate.Invoke(iso));
        }

        /// <summary>
        /// Returns null on any miss; HitCount grows only when an entry is found.
        /// </summary>
        public Iso Read(ChId chId, int a, int level = 0)
        {
            if (IsoCache.ContainsKey(chId))
            {
                int key = ChHelper.GetKey(chId, a, level);
                if (IsoCache[chId].ContainsKey(key))
                {
                    HitCount++;
                    return IsoCache[chId][key];
                }
            }

            return null;
        }
    }
}
