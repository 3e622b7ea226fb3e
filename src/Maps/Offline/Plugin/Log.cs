/*
 * Static helpers that forward messages to the ILoggingService from MapsServices, tagging each
 * entry with the Plugin originator.
 */
using System;

using Maps.Common.Services;
using Maps.Common.Services.Logging;

namespace Maps.Offline.Plugin
{
    public static class Log
    {
        /// <summary>
        /// This is resolved on every call, not cached, so each entry goes to whatever service
        /// MapsServices returns at that moment.
        /// </summary>
        private static ILoggingService loggingService => MapsServices.GetService<ILoggingService>();

        public static void Info(string logMessage)
        {
            loggingService.LogInfo(logMessage, Originator.Plugin);
        }

        public static void Warning(string logMessage)
        {
            loggingService.LogWarning(logMessage, Originator.Plugin, null);
        }

        public static void Error(string logMessage, Exception exception = null)
        {
            loggingService.LogError(logMessage, Originator.Plugin, exception);
        }
    }
}
