// Stands in for the host application: plain services and layers that keep what they are given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Maps.Common.PerseusBase.Settings;
using Maps.Common.Services.Logging;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Controls;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogFactoryService.Dialogs.MessageDialog;
using Maps.Plugins.Interfaces.Services.DialogService;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Host
{
    public class TileLayer : ITileLayer
    {
        public TileLayer(string name, Guid pluginGuid)
        {
            Name = name;
            PluginGuid = pluginGuid;
        }

        public string Name { get; }
        public Guid PluginGuid { get; set; }
    }

    public class AnnotationLayer : IAnnotationLayer
    {
        public AnnotationLayer(string name, Guid pluginGuid)
        {
            Name = name;
            PluginGuid = pluginGuid;
        }

        public string Name { get; }
        public Guid PluginGuid { get; }
    }

    /// <summary>
    /// Answers with the host's own services, and lists those of every loaded plug-in as well.
    /// </summary>
    public class ServiceLocator : IServiceLocator
    {
        public List<object> Services { get; } = new List<object>();
        public List<IPluginFactory> Plugins { get; } = new List<IPluginFactory>();

        public T GetService<T>() where T : class => Services.OfType<T>().FirstOrDefault();

        public IEnumerable<T> GetServices<T>() where T : class =>
            Services.OfType<T>().Concat(Plugins.SelectMany(plugin => plugin.GetServices<T>())).ToList();
    }

    public class SelectionService : ISelectionService
    {
        private object currentLayer;

        public object CurrentLayer
        {
            get => currentLayer;
            set
            {
                currentLayer = value;
                SelectedLayersChanged?.Invoke(this, EventArgs.Empty);
                CurrentLayerChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentLayerChanged;
        public event EventHandler SelectedLayersChanged;
    }

    public class DispatcherService : IDispatcherService
    {
        public void BeginInvoke(Action action) => action();
    }

    public class LayersManagerService : ILayersManagerService
    {
        public ITileLayer CopyTileLayer(string name, object targetGroup, Position position, ITileLayer layer, Guid pluginGuid) =>
            new TileLayer(name, pluginGuid);
    }

    public class TileLayerCreationService : ITileLayerCreationService
    {
        public Dictionary<Guid, Func<TileCopyParameters, ITileLayer, ITileLayer>> CopyHandlers { get; } =
            new Dictionary<Guid, Func<TileCopyParameters, ITileLayer, ITileLayer>>();

        public void RegisterTileCopyHandler(Guid pluginGuid, Func<TileCopyParameters, ITileLayer, ITileLayer> handler) =>
            CopyHandlers[pluginGuid] = handler;

        /// <summary>
        /// Copies a layer through the handler that its plug-in registered.
        /// </summary>
        public ITileLayer Copy(TileCopyParameters parameters, ITileLayer layer) =>
            CopyHandlers[layer.PluginGuid](parameters, layer);
    }

    public class UIPopulationService : IUIPopulationService
    {
        public List<ITileLayerEditControl> TileLayerControls { get; } = new List<ITileLayerEditControl>();
        public List<IAnnotationLayerEditControl> AnnotationLayerControls { get; } = new List<IAnnotationLayerEditControl>();

        public void AddControl(ITileLayerEditControl control) => TileLayerControls.Add(control);

        public void AddControl(IAnnotationLayerEditControl control) => AnnotationLayerControls.Add(control);
    }

    public class MenuPopulationService : IMenuPopulationService
    {
        public Dictionary<string, Func<object, Control>> Addons { get; } = new Dictionary<string, Func<object, Control>>();

        public void RegisterMenuAddon(string menuName, Guid pluginGuid, Func<object, Control> factory) =>
            Addons[menuName] = factory;
    }

    public class HistogramSettings : IHistogramSettings
    {
        private float whiteTailPercent, blackTailPercent;

        public bool WhiteTailSet { get; private set; }
        public bool BlackTailSet { get; private set; }

        public float WhiteTailPercent
        {
            get => whiteTailPercent;
            set { whiteTailPercent = value; WhiteTailSet = true; }
        }

        public float BlackTailPercent
        {
            get => blackTailPercent;
            set { blackTailPercent = value; BlackTailSet = true; }
        }
    }

    public class ApplicationService : IApplicationService
    {
        public HistogramSettings Histogram { get; } = new HistogramSettings();

        public T GetSettings<T>() where T : class => Histogram as T;
    }

    /// <summary>
    /// Gives the values set for a layer; asking for one that is not set throws.
    /// </summary>
    public class StitchingService : IStitchingService
    {
        private readonly Dictionary<ITileLayer, double> hfwCorrections = new Dictionary<ITileLayer, double>();
        private readonly Dictionary<ITileLayer, Angle> rotationOffsets = new Dictionary<ITileLayer, Angle>();

        public void SetHfwCorrection(ITileLayer tileLayer, double correction) => hfwCorrections[tileLayer] = correction;

        public void SetScanRotationOffset(ITileLayer tileLayer, Angle offset) => rotationOffsets[tileLayer] = offset;

        public bool CanGetHfwCorrection(ITileLayer tileLayer) => hfwCorrections.ContainsKey(tileLayer);

        public bool CanGetScanRotationOffset(ITileLayer tileLayer) => rotationOffsets.ContainsKey(tileLayer);

        public double GetHfwCorrection(ITileLayer tileLayer) => hfwCorrections[tileLayer];

        public Angle GetScanRotationOffset(ITileLayer tileLayer) => rotationOffsets[tileLayer];
    }

    public class DialogService : IDialogService
    {
        public string LastMessage { get; private set; }

        public void ShowMessage(string title, string message, ButtonPreset buttons, DialogIcon icon)
        {
            LastMessage = message;
            Console.WriteLine($"{title}: {message}");
        }
    }

    public class ConfigurationProvider : IConfigurationProvider
    {
        public Dictionary<Guid, string> Registrations { get; } = new Dictionary<Guid, string>();

        public void Register(Guid pluginGuid, string name) => Registrations[pluginGuid] = name;
    }

    public class LoggingService : ILoggingService
    {
        public List<string> Entries { get; } = new List<string>();

        public void LogInfo(string message, Originator originator) => Write("Info", message, originator, null);

        public void LogWarning(string message, Originator originator, Exception exception) => Write("Warning", message, originator, exception);

        public void LogError(string message, Originator originator, Exception exception) => Write("Error", message, originator, exception);

        private void Write(string level, string message, Originator originator, Exception exception)
        {
            var entry = $"[{level}] {originator}: {message}" + (exception == null ? "" : $" ({exception.GetType().Name})");
            Entries.Add(entry);
            Console.WriteLine(entry);
        }
    }
}
