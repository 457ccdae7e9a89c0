using System.Collections.Generic;

namespace MiveZa.Extensions.Collections
{
    /// <summary>
    /// A dictionary whose members take one lock, so threads can share it.
    /// </summary>
    public class SynchronizedDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public TValue this[TKey key]
        {
            get { lock (items) return items[key]; }
            set { lock (items) items[key] = value; }
        }

        public void Add(TKey key, TValue value)
        {
            lock (items) items.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            lock (items) return items.ContainsKey(key);
        }
    }
}
