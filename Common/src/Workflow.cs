using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// The program's registry of shared services, one instance per type, and its event aggregator. A type that is
    /// not registered gives null (callers such as ApplicationHelper.ShutDown check for it).
    /// </summary>
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static readonly IEventAggregator EventAggregator = new EventAggregator();

        public static void RegisterInstance<T>(T instance)
        {
            lock (Instances)
                Instances[typeof(T)] = instance;
        }

        public static T Get<T>()
        {
            lock (Instances)
            {
                object instance;
                return Instances.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
            }
        }
    }
}
