// Stand-in helper (outside code: Unity engine): a name-keyed table that an engine component keeps;
// a clone of the component gets its own copy (Instantiate clones ICloneable engine fields).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Values by name, copied when their owner is cloned.</summary>
    internal sealed class ValueTable<T> : Dictionary<string, T>, ICloneable
    {
        public ValueTable() { }
        public ValueTable(ValueTable<T> other) : base(other) { }

        public T Get(string key) { return TryGetValue(key, out T value) ? value : default(T); }
        public object Clone() { return new ValueTable<T>(this); }
    }
}
