// Stand-in for the maker's TS.Common.Helper.IoC (not published): a simple singleton container.
using System;
using System.Collections.Generic;

namespace TS.Common.Helper
{
    public static class IoC
    {
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static void AddSigtonInstance<T>(T instance)
        {
            lock (_instances)
            {
                _instances[typeof(T)] = instance;
            }
        }

        /// <summary>
        /// Returns the registered instance; a concrete class with a public parameterless
        /// constructor is created and registered on first use, anything else gives default.
        /// </summary>
        public static T Get<T>()
        {
            Type type = typeof(T);
            if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return GetOrNewSigton<T>();
            }
            lock (_instances)
            {
                return _instances.TryGetValue(type, out object value) ? (T)value : default(T);
            }
        }

        public static T GetOrNewSigton<T>(bool isNew = true)
        {
            lock (_instances)
            {
                if (!_instances.TryGetValue(typeof(T), out object value))
                {
                    value = Activator.CreateInstance<T>();
                    _instances[typeof(T)] = value;
                }
                return (T)value;
            }
        }
    }
}
