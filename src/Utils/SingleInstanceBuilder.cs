/*
 * Gives one lazily created, shared instance per type T; Lazy's default mode makes the first
 * creation thread-safe.
 */
using System;

namespace Uninstall.Utils
{
    public static class SingleInstanceBuilder<T> where T : new()
    {
        private static readonly Lazy<T> _lazyInstance = new Lazy<T>(() => new T());
        public static T Get() => _lazyInstance.Value;

    }
}
