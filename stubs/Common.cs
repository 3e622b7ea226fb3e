// Stands in for the host application's SDK: the common services the plug-in reaches statically.
using System;
using System.Collections.Generic;

namespace Maps.Common.Services
{
    /// <summary>
    /// Holds the host's services; the host registers them at start.
    /// </summary>
    public static class MapsServices
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service) where T : class
        {
            services[typeof(T)] = service;
        }

        public static T GetService<T>() where T : class
        {
            return services.TryGetValue(typeof(T), out var service) ? (T)service : null;
        }
    }
}

namespace Maps.Common.Services.Logging
{
    public enum Originator
    {
        Plugin
    }

    public interface ILoggingService
    {
        void LogInfo(string message, Originator originator);
        void LogWarning(string message, Originator originator, Exception exception);
        void LogError(string message, Originator originator, Exception exception);
    }
}

namespace Maps.Common.PerseusBase.Settings
{
    public interface IHistogramSettings
    {
        bool WhiteTailSet { get; }
        float WhiteTailPercent { get; set; }
        bool BlackTailSet { get; }
        float BlackTailPercent { get; set; }
    }
}
