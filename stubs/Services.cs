// Stands in for the host application's SDK: the services a plug-in asks its service locator for.
using System;
using System.Windows.Controls;

using Maps.Plugins.Interfaces.Controls;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Plugins.Interfaces.Services
{
    public interface IConfigurationProvider
    {
        void Register(Guid pluginGuid, string name);
    }

    public interface IUIPopulationService
    {
        void AddControl(ITileLayerEditControl control);
        void AddControl(IAnnotationLayerEditControl control);
    }

    public interface ISelectionService
    {
        object CurrentLayer { get; }
        event EventHandler CurrentLayerChanged;
        event EventHandler SelectedLayersChanged;
    }

    public interface IDispatcherService
    {
        void BeginInvoke(Action action);
    }

    public interface ILayersManagerService
    {
        ITileLayer CopyTileLayer(string name, object targetGroup, Position position, ITileLayer layer, Guid pluginGuid);
    }

    public interface ITileLayerCreationService
    {
        void RegisterTileCopyHandler(Guid pluginGuid, Func<TileCopyParameters, ITileLayer, ITileLayer> handler);
    }

    public interface IMenuPopulationService
    {
        void RegisterMenuAddon(string menuName, Guid pluginGuid, Func<object, Control> factory);
    }

    public interface IApplicationService
    {
        T GetSettings<T>() where T : class;
    }

    public interface IStitchingService
    {
        bool CanGetScanRotationOffset(ITileLayer tileLayer);
        bool CanGetHfwCorrection(ITileLayer tileLayer);
        double GetHfwCorrection(ITileLayer tileLayer);
        Angle GetScanRotationOffset(ITileLayer tileLayer);
    }
}

namespace Maps.Plugins.Interfaces.Services.DialogService
{
    public interface IDialogService
    {
        void ShowMessage(string title, string message, ButtonPreset buttons, DialogIcon icon);
    }
}

namespace Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog
{
    public enum ButtonPreset
    {
        Ok
    }

    public enum DialogIcon
    {
        Warning
    }
}
