/*
 * Tests the tile-layer context-menu view model through its check command, using the host stubs as
 * collaborators. xUnit builds a new instance per test, so every test gets fresh services and a
 * fresh layer. The constructor re-registers the logger in the static MapsServices registry, which
 * is shared with the other test class. The command is expected to be enabled only when the
 * selected layer is a tile layer with both an HFW correction and a rotation offset.
 */
using System;

using Maps.Common.Services;
using Maps.Common.Services.Logging;
using Maps.Host;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services;
using Rendario.Applications.Perseus.Base.Types;
using Rendario.Applications.Perseus.Plugin.Offline.ViewModels;
using Xunit;

namespace Maps.Offline.Plugin.Tests
{
    public class LayerTreeTileLayerContextMenuViewModelTests
    {
        private readonly LoggingService logging = new LoggingService();
        private readonly SelectionService selection = new SelectionService();
        private readonly StitchingService stitching = new StitchingService();
        private readonly DialogService dialogs = new DialogService();
        private readonly TileLayer tileLayer = new TileLayer("Tile set", Guid.NewGuid());

        public LayerTreeTileLayerContextMenuViewModelTests()
        {
            MapsServices.Register<ILoggingService>(logging);
        }

        /// <summary>
        /// Takes the stitching service as a parameter so a failing double can be swapped in.
        /// </summary>
        private LayerTreeTileLayerContextMenuViewModel CreateViewModel(IStitchingService stitchingService) =>
            new LayerTreeTileLayerContextMenuViewModel(selection, new DispatcherService(), dialogs, stitchingService);

        [Fact]
        public void ChecksTheSelectedTileLayerAndShowsItsErrors()
        {
            var command = CreateViewModel(stitching).CheckMagAndRotationErrorCommand;
            var changes = 0;
            command.CanExecuteChanged += (s, e) => changes++;
            // Nothing is selected yet.
            Assert.False(command.CanExecute(null));

            stitching.SetHfwCorrection(tileLayer, 1.0125);
            stitching.SetScanRotationOffset(tileLayer, new Angle(0.5));
            selection.CurrentLayer = tileLayer;
            Assert.True(command.CanExecute(null));
            // The single selection raises both SelectedLayersChanged and CurrentLayerChanged in
            // the stub, and two notifications are expected.
            Assert.Equal(2, changes);

            command.Execute(null);
            // 1.0125 gives (1.0125 − 1) × 100 = 1.25%; both numbers are formatted with the current
            // culture, so the expected text matches whatever decimal separator that culture uses.
            Assert.Equal($"Tile set has a HFW error of {1.25.ToString("0.##")}% and rotation error of {0.5.ToString("0.##")}°.", dialogs.LastMessage);
        }

        [Fact]
        public void IsEnabledOnlyForATileLayerWithBothValues()
        {
            var command = CreateViewModel(stitching).CheckMagAndRotationErrorCommand;

            stitching.SetHfwCorrection(tileLayer, 1.0125);
            selection.CurrentLayer = tileLayer;
            Assert.False(command.CanExecute(null));

            // The stub keys values by layer instance, so this layer has a rotation offset but no
            // HFW correction.
            var rotatedLayer = new TileLayer("Rotated", Guid.NewGuid());
            stitching.SetScanRotationOffset(rotatedLayer, new Angle(0.5));
            selection.CurrentLayer = rotatedLayer;
            Assert.False(command.CanExecute(null));

            // A non-tile selection keeps the command disabled.
            selection.CurrentLayer = new AnnotationLayer("Annotations", Guid.NewGuid());
            Assert.False(command.CanExecute(null));
        }

        [Fact]
        public void AFailingStitchingServiceIsLoggedAndLeavesTheCheckDisabled()
        {
            var command = CreateViewModel(new FailingStitchingService()).CheckMagAndRotationErrorCommand;

            selection.CurrentLayer = tileLayer;

            Assert.False(command.CanExecute(null));
            // LoggingService appends the exception type name, so this entry shows the failure was
            // logged as an error instead of escaping the selection change.
            Assert.Contains("[Error] Plugin: stitching failed (InvalidOperationException)", logging.Entries);
        }

        private class FailingStitchingService : IStitchingService
        {
            /// <summary>
            /// Every member throws, so whichever one the view model calls first fails.
            /// </summary>
            public bool CanGetScanRotationOffset(ITileLayer tileLayer) => throw new InvalidOperationException("stitching failed");
            public bool CanGetHfwCorrection(ITileLayer tileLayer) => throw new InvalidOperationException("stitching failed");
            public double GetHfwCorrection(ITileLayer tileLayer) => throw new InvalidOperationException("stitching failed");
            public Angle GetScanRotationOffset(ITileLayer tileLayer) => throw new InvalidOperationException("stitching failed");
        }
    }
}
