// Stand-in for the maker's TS.Common.Helper.IoC (not published): a small container of singletons.
// A class asked for and not registered is created once with its parameterless constructor.
using System;
using System.Collections.Generic;

namespace TS.Common.Helper
{
    public static class IoC
    {
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static T Get<T>()
        {
            return GetOrNewSigton<T>(true);
        }

        public static T GetOrNewSigton<T>(bool create = true)
        {
            lock (_instances)
            {
                object instance;
                if (!_instances.TryGetValue(typeof(T), out instance) && create && !typeof(T).IsAbstract && typeof(T).GetConstructor(Type.EmptyTypes) != null)
                {
                    instance = Activator.CreateInstance(typeof(T));
                    _instances[typeof(T)] = instance;
                }
                return (T)instance;
            }
        }

        public static void AddSigtonInstance<T>(T instance)
        {
            lock (_instances)
            {
                _instances[typeof(T)] = instance;
            }
        }
    }
}
