/*
 * View model behind the layer tree tile layer context menu. It exposes one command that shows the
 * current tile set's HFW error and scan rotation error in a warning dialog. Changes to the current
 * layer or to the selected layers are marshalled to the dispatcher, where CanExecuteChanged is
 * raised. The menu then asks again whether the stitching service can supply both values for the
 * current tile layer. Disposal detaches both selection handlers.
 */
using System;

using Maps.Offline.Plugin;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.ViewModels;


namespace Rendario.Applications.Perseus.Plugin.Offline.ViewModels
{
    public class LayerTreeTileLayerContextMenuViewModel : ViewModelBase
    {
        private readonly ISelectionService selectionService;
        private readonly IDialogService dialogService;
        private readonly IStitchingService stitchingService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// Subscribes to both selection events, then runs UpdateState once so the command starts
        /// out with the right enabled state.
        /// </summary>
        public LayerTreeTileLayerContextMenuViewModel(ISelectionService selectionService,IDispatcherService dispatcherService, IDialogService dialogService, IStitchingService stitchingService)
        {
            this.selectionService = selectionService;
            this.dispatcherService = dispatcherService;
            this.dialogService = dialogService;
            this.stitchingService = stitchingService;
            selectionService.CurrentLayerChanged += EventHandlerUpdateState;
            selectionService.SelectedLayersChanged += EventHandlerUpdateState;

            CheckMagAndRotationErrorCommand = new MapsCommand(CheckMagAndRotationErrorExecute, CanCheckMagAndRotationError, "CheckMagAndRotationErrorCommand", false);
            UpdateState();
        }

        /// <summary>
        /// Removing the handlers means the selection service no longer refers to this view model.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (disposing)
            {
                selectionService.CurrentLayerChanged -= EventHandlerUpdateState;
                selectionService.SelectedLayersChanged -= EventHandlerUpdateState;
            }
            base.OnDispose(disposing);
        }

        private void EventHandlerUpdateState(object sender, EventArgs e)
        {
            // Queues the refresh on the dispatcher instead of running it on the thread that raised
            // the event.
            dispatcherService.BeginInvoke(UpdateState);
        }

        private void UpdateState()
        {
            CanCheckMagAndRotationError();
            // Raising CanExecuteChanged makes bound menu items call CanCheckMagAndRotationError
            // again.
            CheckMagAndRotationErrorCommand.RaiseCanExecuteChanged();
        }

        private bool CanCheckMagAndRotationError()
        {
            // Any exception while querying the stitching service is logged with its message and
            // treated as disabled, so it does not escape from CanExecute.
            try
            {
                // The command is enabled only when both values are available, as Execute asks for
                // both.
                if (stitchingService != null && selectionService.CurrentLayer is ITileLayer tileLayer)
                {
                    return stitchingService.CanGetScanRotationOffset(tileLayer) && stitchingService.CanGetHfwCorrection(tileLayer);
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return false;
            }

        }

        public IMapsCommand CheckMagAndRotationErrorCommand { get; }


        private void CheckMagAndRotationErrorExecute(object _)
        {
            CheckMagAndRotationError();
        }

        private void CheckMagAndRotationError()
        {
            ITileLayer tileLayer = selectionService.CurrentLayer as ITileLayer;
            // When no tile layer is selected, no dialog is shown.
            if (tileLayer != null)
            {
                var hfwError = stitchingService.GetHfwCorrection(tileLayer);
                var rotationOffset = stitchingService.GetScanRotationOffset(tileLayer);
                // Turns the correction factor into a percentage away from 1: 1.25 gives 25 and
                // 0.75 gives -25. The message then rounds both values to at most two decimals with
                // "0.##".
                var hfwErrorPercent = (hfwError - 1) * 100;
                this.dialogService.ShowMessage(
                    "Magnification and Rotation Error",
                    $"Tile set has a HFW error of {hfwErrorPercent.ToString("0.##")}% and rotation error of {rotationOffset.Degrees.ToString("0.##")}°.",
                    Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.ButtonPreset.Ok,
                    Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog.DialogIcon.Warning);
            }
        }
    }
}
