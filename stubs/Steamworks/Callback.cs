// Stand-in for Steamworks.Callback<T> (outside code: Steamworks.NET).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// A subscription to a Steam callback. As in Steamworks.NET it lives while its handle is
    /// referenced: a dropped handle stops receiving once collected.
    /// </summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<WeakReference<Callback<T>>> _registered = new List<WeakReference<Callback<T>>>();
        private readonly DispatchDelegate _func;

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            _registered.Add(new WeakReference<Callback<T>>(callback));
            return callback;
        }

        /// <summary>Delivers a result to every live subscription, as Steam's run loop does.</summary>
        internal static void Dispatch(T param)
        {
            _registered.RemoveAll(r => !r.TryGetTarget(out _));
            foreach (var reference in _registered.ToArray())
            {
                if (reference.TryGetTarget(out var callback)) callback._func?.Invoke(param);
            }
        }
    }
}
