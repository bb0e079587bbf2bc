/*
 * Holds one lazily created instance per type T, built on first Instance access through T's
 * parameterless constructor with Lazy's default thread-safe mode.
 */
using System;

namespace ValriNo
{
    /// <summary>
    /// Represents Singleton principle implementation
    /// </summary>
    /// <typeparam name="T">Instantiation type</typeparam>
    public static class Singleton<T>
    {
        public static T Instance
        {
            get { return _instance.Value; }
        }
        private static Lazy<T> _instance = new Lazy<T>();
    }
}
