/*
 * Describes literary sources of thermodynamic data, a process-wide registry of them, and a wrapper
 * that pairs any value with its source. The registry is a single list: Register appends, the
 * indexer returns the first entry with a given Id, and Clear empties it. Refilling without Clear
 * therefore leaves duplicates, and lookups keep returning the older entry. The wrapper compares
 * sources by reference, because LiterarySource does not override Equals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Литературный источник термодинамических данных
    /// </summary>
    public class LiterarySource
    {
        public LiterarySource(int id, string label)
        {
            Id = id;
            Label = label;
        }

        public int Id { get; private set; }

        public string Label { get; private set; }

        public string Comment { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }

    /// <summary>
    /// Реестр литературных источников (заполняется из БД при инициализации TeDy)
    /// </summary>
    public class LiterarySources : IEnumerable<LiterarySource>
    {
        public static readonly LiterarySources Instance = new LiterarySources();

        private readonly List<LiterarySource> _sources = new List<LiterarySource>();

        private LiterarySources()
        {
        }

        /// <summary>
        /// Источник по его Id; null, если такой не зарегистрирован
        /// </summary>
        public LiterarySource this[int id]
        {
            // Linear search. With duplicate ids, the one registered first is returned.
            get { return _sources.FirstOrDefault(s => s.Id == id); }
        }

        public void Register(LiterarySource source)
        {
            // No duplicate or null check. A null entry would make the indexer's lambda throw a
            // NullReferenceException when it reaches it.
            _sources.Add(source);
        }

        public void Clear()
        {
            _sources.Clear();
        }

        public IEnumerator<LiterarySource> GetEnumerator()
        {
            return _sources.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Объект вместе с литературным источником его данных. Равенство - по паре (Key, LiterarySource).
    /// </summary>
    public class ObjectWithLitSource<T>
    {
        public ObjectWithLitSource(T key, LiterarySource literarySource)
        {
            Key = key;
            LiterarySource = literarySource;
        }

        public T Key { get; private set; }

        public LiterarySource LiterarySource { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectWithLitSource<T>;
            // Sources are compared by reference, so two LiterarySource objects with equal Id and
            // Label make unequal pairs.
            return other != null && EqualityComparer<T>.Default.Equals(Key, other.Key) && Equals(LiterarySource, other.LiterarySource);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null key or source contributes 0. Multiplying by 397 spreads the key hash
                // before mixing in the source's hash.
                return (Key == null ? 0 : EqualityComparer<T>.Default.GetHashCode(Key)) * 397
                       ^ (LiterarySource == null ? 0 : LiterarySource.GetHashCode());
            }
        }
    }
}
