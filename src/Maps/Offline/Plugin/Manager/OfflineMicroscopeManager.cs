/*
 * Implements the microscope manager contract for a mode with no microscope attached. It reports
 * itself as disconnected, gives the model name "Offline" and has one mode. The only state it keeps
 * is a stage position: Position-based moves set it, and CurrentStagePositionChanged is raised when
 * it changes. Snapshot, image grabbing, PointD moves, time estimates, tile set and settings
 * operations log a warning through Log and then throw NotSupportedOperation, while the related
 * capability flags and CanApplyTileSetDefinition report false. It also holds a static Online flag,
 * read once from the appSettings of this assembly's own config file, which other code queries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Rendario.Types;

using Maps.Plugins.Interfaces;

using Perseus = Rendario.Applications.Perseus;

namespace Maps.Offline.Plugin.Manager
{
    /// <summary>
    /// Every unsupported operation below throws this after logging the same message. DataContract
    /// with IsReference marks it for data contract serialization with object references preserved.
    /// </summary>
    [DataContract(IsReference = true)]
    public class NotSupportedOperation : Exception
    {
        public NotSupportedOperation()
        {
        }

        public NotSupportedOperation(string message) : base(message)
        {
        }
    }
    public class OfflineMicroscopeManager : IMicroscopeManager
    {
        private readonly Guid pluginGuid;
        /// <summary>
        /// Holds the last position passed to a Position-based MoveTo or MoveToAsync.
        /// </summary>
        private Perseus.Base.Types.Position currentStagePosition;

        public OfflineMicroscopeManager(Guid pluginGuid)
        {
            this.pluginGuid = pluginGuid;
            IsConnectedChanged?.Invoke(this, new EventArgs());
            ConnectionStateChanged?.Invoke(this, new EventArgs());
        }

        public Guid PluginGuid => pluginGuid;

        public string MicroscopeModel => "Offline";

        public Version MicroscopeVersion => new Version(1,0,0,0);

        public bool IsConnected => false;

        public MicroscopeConnectionState ConnectionState =>  MicroscopeConnectionState.Disconnected;

        public Perseus.Base.Types.Position CurrentStagePosition
        {
            get => currentStagePosition;
            set
            {
                // The != comparison means that assigning a value equal to the current one raises
                // no CurrentStagePositionChanged.
                if (currentStagePosition != value)
                {
                    currentStagePosition = value;
                    CurrentStagePositionChanged?.Invoke(this, new StagePositionChangedEventArgs(currentStagePosition));
                }
            }
        }

        public Perseus.Base.Types.Length Hfw => Perseus.Base.Types.Length.Empty;

		public event EventHandler<HfwChangedEventArgs> HfwChanged;
        public event EventHandler IsConnectedChanged;
		public event EventHandler ConnectionStateChanged;
		public event EventHandler<StagePositionChangedEventArgs> CurrentStagePositionChanged;

		/// <summary>
		/// Each read returns a new FovRectangle.
		/// </summary>
		public IFovRectangle CurrentFov => new Perseus.Base.Types.FovRectangle();

        /// <summary>
        /// Each read builds a new, empty collection, so items a caller adds to it are not kept.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MicroscopeMessage> StatusList =>
            new System.Collections.ObjectModel.ObservableCollection<MicroscopeMessage>();

        public bool SnapshotHereWithHfwSupported => false;

        #region not supported operations
        public string GrabSnapshot()
        {
            var message = "Operation 'Snapshot' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        public bool SubTileSupported => false;

        public bool SparseTileSetsSupported => false;

        /// <summary>
        /// Null until Online is first read; after that it caches the parsed setting for every later
        /// read.
        /// </summary>
        static bool? online;
        public static bool Online
        {
            get
            {
                if (online == null)
                    online = GetOnlineSetting();
                return online.Value;
            }
        }

        /// <summary>
        /// OpenExeConfiguration with the assembly's path opens the .config file next to this
        /// plugin's DLL, not the host executable's configuration.
        /// </summary>
        private static bool GetOnlineSetting()
        {
            var configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(
                typeof(OfflineMicroscopeManager).Assembly.Location);
            var settings = (System.Configuration.AppSettingsSection)configuration.GetSection("appSettings");
            var value = settings.Settings["Online"]?.Value;
            // A missing key or an empty value gives false. Any other text goes to bool.Parse,
            // which ignores case and surrounding whitespace: " True " gives true, and "yes" throws
            // FormatException.
            return !string.IsNullOrEmpty(value) && bool.Parse(value);
        }

		public void MoveTo(object key, PointD position)
        {
            var message = "Operation 'move to' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        /// <summary>
        /// Unlike the PointD overload, a Position move succeeds: it only records the position, and
        /// it raises the change event when the position differs. The key is ignored.
        /// </summary>
        public void MoveTo(object key, Perseus.Base.Types.Position position)
        {
            CurrentStagePosition = position;
        }

        public void MoveToAsync(object key, PointD position)
        {
            var message = "Operation 'move to' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        /// <summary>
        /// Runs synchronously, with the same effect as MoveTo with a Position.
        /// </summary>
        public void MoveToAsync(object key, Perseus.Base.Types.Position position)
        {
            CurrentStagePosition = position;
        }

        public string GrabImage(object key, IAcquisitionParameters acquisitionParameters)
        {
            var message = "Operation 'grab image' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        public string GrabImage(object key, Perseus.Base.Types.Position stagePosition, IAcquisitionParameters acquisitionParameters)
        {
            var message = "Operation 'grab image' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        public TimeSpan EstimateAcquisitionTime(ITileLayer tileLayer)
        {
            var message = "Operation 'estimate acquisition time' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        public void ApplyTileSetDefinition(object key, ITileLayer tileLayer)
        {
            var message = "Operation 'apply tile set definition' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        /// <summary>
        /// Reports false, in line with ApplyTileSetDefinition, which always throws.
        /// </summary>
        public bool CanApplyTileSetDefinition(ITileLayer tileLayer)
        {
            return false;
        }

        public void ApplyMicroscopeSettings(ITileLayer tileLayer)
        {
            var message = "Operation 'apply Microscope settings to Tile Set' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }

        public void ApplyAcquisitionParameters(object key, IAcquisitionParameters parameterObject)
        {
            var message = "Operation 'apply Microscope settings' is not supported for microscope offline mode.";
            Log.Warning(message);
            throw new NotSupportedOperation(message);
        }
        // stage rotation
        public bool IsStageRotationSupported => false;

        public bool CanRotateStage => false;

		public event EventHandler<Perseus.Base.Types.EventArgs<bool>> CanRotateStageChanged;

        // visualization of stage movement
        public bool IsStageMoving { get; }

		public event EventHandler IsStageMovingChanged;

		// sparse tile set support
		public event EventHandler SparseTileSetsSupportChanged;

		// modes
		public IList<string> GetAvailableModes()
        {
            // Builds a new single-entry list on each call, so a caller changing it does not affect
            // later results.
            return new List<string>(){"Offline"};
        }

        public IList<string> GetAllModes()
        {
            // Gives the same single mode as GetAvailableModes, in a separate new list.
            return GetAvailableModes();
        }

        /// <summary>
        /// Always "Offline", the only entry GetAvailableModes returns.
        /// </summary>
        public string CurrentMode => GetAvailableModes()[0];

        public event EventHandler CurrentModeChanged;
        #endregion
    }
}
