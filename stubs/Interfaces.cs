// Stands in for the host application's SDK: the interfaces a plug-in implements or is handed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

using Maps.Plugins.Interfaces.Workflow;
using Rendario.Types;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Plugins.Interfaces
{
    public interface IPluginFactory
    {
        void Initialize(IServiceLocator serviceLocator);
        string DisplayName { get; }
        Version Version { get; }
        T GetService<T>() where T : class;
        IEnumerable<T> GetServices<T>() where T : class;
        bool Active { get; }
        void Close();
        IList<IWorkflow> GetWorkflows();
        void InitializeWorkflows(IWorkflowCreator creator);
        IApplicationState DefaultState { get; }
    }

    public interface IServiceLocator
    {
        T GetService<T>() where T : class;
        IEnumerable<T> GetServices<T>() where T : class;
    }

    public enum MicroscopeConnectionState
    {
        Disconnected
    }

    public class StagePositionChangedEventArgs : EventArgs
    {
        public StagePositionChangedEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class HfwChangedEventArgs : EventArgs
    {
    }

    public interface IFovRectangle
    {
    }

    public class MicroscopeMessage
    {
    }

    public interface IAcquisitionParameters
    {
    }

    public interface ITileLayer
    {
        Guid PluginGuid { get; set; }
    }

    public interface IAnnotationLayer
    {
        Guid PluginGuid { get; }
    }

    public class TileCopyParameters
    {
        public string Name { get; set; }
        public object TargetGroup { get; set; }
        public Position Position { get; set; }
    }

    public interface IMicroscopeManager
    {
        Guid PluginGuid { get; }
        string MicroscopeModel { get; }
        Version MicroscopeVersion { get; }
        bool IsConnected { get; }
        MicroscopeConnectionState ConnectionState { get; }
        Position CurrentStagePosition { get; set; }
        Length Hfw { get; }
        event EventHandler<HfwChangedEventArgs> HfwChanged;
        event EventHandler IsConnectedChanged;
        event EventHandler ConnectionStateChanged;
        event EventHandler<StagePositionChangedEventArgs> CurrentStagePositionChanged;
        IFovRectangle CurrentFov { get; }
        ObservableCollection<MicroscopeMessage> StatusList { get; }
        bool SnapshotHereWithHfwSupported { get; }
        string GrabSnapshot();
        bool SubTileSupported { get; }
        bool SparseTileSetsSupported { get; }
        void MoveTo(object key, PointD position);
        void MoveTo(object key, Position position);
        void MoveToAsync(object key, PointD position);
        void MoveToAsync(object key, Position position);
        string GrabImage(object key, IAcquisitionParameters acquisitionParameters);
        string GrabImage(object key, Position stagePosition, IAcquisitionParameters acquisitionParameters);
        TimeSpan EstimateAcquisitionTime(ITileLayer tileLayer);
        void ApplyTileSetDefinition(object key, ITileLayer tileLayer);
        bool CanApplyTileSetDefinition(ITileLayer tileLayer);
        void ApplyMicroscopeSettings(ITileLayer tileLayer);
        void ApplyAcquisitionParameters(object key, IAcquisitionParameters parameterObject);
        bool IsStageRotationSupported { get; }
        bool CanRotateStage { get; }
        event EventHandler<EventArgs<bool>> CanRotateStageChanged;
        bool IsStageMoving { get; }
        event EventHandler IsStageMovingChanged;
        event EventHandler SparseTileSetsSupportChanged;
        IList<string> GetAvailableModes();
        IList<string> GetAllModes();
        string CurrentMode { get; }
        event EventHandler CurrentModeChanged;
    }
}

namespace Maps.Plugins.Interfaces.Controls
{
    public interface ITileLayerEditControl
    {
        bool CanServe(ITileLayer layer);
        string Header { get; }
        string HeaderImageResourceString { get; }
        int RequestedPositionInUi { get; }
        Control Control { get; }
        Guid PluginGuid { get; }
    }

    public interface IAnnotationLayerEditControl
    {
        bool CanServe(IAnnotationLayer layer);
        Guid PluginGuid { get; }
        Control Control { get; }
        string Header { get; }
        int RequestedPositionInUi { get; }
    }
}

namespace Maps.Plugins.Interfaces.Workflow
{
    public interface IApplicationState
    {
    }

    public interface IWorkflow
    {
    }

    public interface IWorkflowCreator
    {
    }
}
