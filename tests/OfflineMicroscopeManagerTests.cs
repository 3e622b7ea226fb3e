/*
 * Checks the offline microscope manager: its fixed identity, position storage with change events,
 * refusal of unsupported operations, and the Online flag read from its own configuration file.
 * Each refused call is expected to log exactly one warning carrying the exception's message before
 * throwing NotSupportedOperation. Parallel runs are disabled for the assembly. Both test classes
 * register loggers in the same static MapsServices registry, so parallel tests could write entries
 * to another test's logger.
 */
using System;
using System.Configuration;

using Maps.Common.Services;
using Maps.Common.Services.Logging;
using Maps.Host;
using Maps.Offline.Plugin.Manager;
using Maps.Plugins.Interfaces;
using Rendario.Applications.Perseus.Base.Types;
using Rendario.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Maps.Offline.Plugin.Tests
{
    public class OfflineMicroscopeManagerTests
    {
        private readonly LoggingService logging = new LoggingService();
        private readonly IMicroscopeManager manager = new OfflineMicroscopeManager(Guid.NewGuid());

        public OfflineMicroscopeManagerTests()
        {
            MapsServices.Register<ILoggingService>(logging);
        }

        [Fact]
        public void ReportsAnOfflineDisconnectedMicroscope()
        {
            Assert.Equal("Offline", manager.MicroscopeModel);
            Assert.Equal(new Version(1, 0, 0, 0), manager.MicroscopeVersion);
            Assert.Equal(MicroscopeConnectionState.Disconnected, manager.ConnectionState);
            Assert.Equal(new[] { "Offline" }, manager.GetAllModes());
            Assert.Equal("Offline", manager.CurrentMode);
            Assert.Empty(manager.StatusList);
        }

        [Fact]
        public void MoveToAFullPositionStoresItAndRaisesTheEventOnlyWhenItDiffers()
        {
            var raised = 0;
            manager.CurrentStagePositionChanged += (s, e) => raised++;

            manager.MoveTo(null, new Position(1, 2, 3, 0, 0));
            // Same position again, so no second event is expected.
            manager.MoveToAsync(null, new Position(1, 2, 3, 0, 0));

            Assert.Equal(new Position(1, 2, 3, 0, 0), manager.CurrentStagePosition);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void UnsupportedOperationsLogAWarningAndThrow()
        {
            var calls = new Action[]
            {
                () => manager.MoveTo(null, new PointD()),
                () => manager.MoveToAsync(null, new PointD()),
                () => manager.GrabSnapshot(),
                () => manager.GrabImage(null, null),
                () => manager.GrabImage(null, new Position(0, 0, 0, 0, 0), null),
                () => manager.EstimateAcquisitionTime(null),
                () => manager.ApplyTileSetDefinition(null, null),
                () => manager.ApplyMicroscopeSettings(null),
                () => manager.ApplyAcquisitionParameters(null, null),
            };

            foreach (var call in calls)
            {
                // Assert.Throws requires exactly this type, not a subclass.
                var exception = Assert.Throws<NotSupportedOperation>(call);
                // [^1] is the newest entry, the warning logged for this call.
                Assert.Equal($"[Warning] Plugin: {exception.Message}", logging.Entries[^1]);
            }
            // One entry per call and none from construction, since each test has its own
            // LoggingService.
            Assert.Equal(calls.Length, logging.Entries.Count);
        }

        [Fact]
        public void OnlineIsReadFromThePluginsOwnConfigurationFile()
        {
            // OpenExeConfiguration with a path opens that file plus ".config", that is, the
            // plug-in DLL's own configuration rather than the test runner's.
            var file = ConfigurationManager.OpenExeConfiguration(typeof(OfflineMicroscopeManager).Assembly.Location);

            // ?. turns a missing key into a failed comparison instead of a NullReferenceException.
            Assert.Equal("false", file.AppSettings.Settings["Online"]?.Value);
            Assert.False(OfflineMicroscopeManager.Online);
        }
    }
}
