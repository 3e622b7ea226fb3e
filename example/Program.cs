using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows.Controls;

using Maps.Common.Services;
using Maps.Common.Services.Logging;
using Maps.Host;
using Maps.Plugins.Interfaces;
using Maps.Plugins.ViewModels;
using Rendario.Applications.Perseus.Base.Types;

namespace Maps.Offline.Plugin.Example
{
    /// <summary>
    /// Does the host's part: loads the plug-in with MEF, initializes it with stand-in services and
    /// runs each of its jobs once.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            MapsServices.Register<ILoggingService>(new LoggingService());
            var selection = new SelectionService();
            var creation = new TileLayerCreationService();
            var ui = new UIPopulationService();
            var menus = new MenuPopulationService();
            var stitching = new StitchingService();
            var dialogs = new DialogService();
            var configuration = new ConfigurationProvider();
            var locator = new ServiceLocator();
            locator.Services.AddRange(new object[] { configuration, selection, new DispatcherService(),
                new LayersManagerService(), creation, ui, menus, new ApplicationService(), stitching, dialogs });

            var catalog = new DirectoryCatalog(AppContext.BaseDirectory, "Maps.Offline.Plugin.dll");
            // Throws unless the catalog yields exactly one IPluginFactory export.
            var plugin = new CompositionContainer(catalog).GetExportedValue<IPluginFactory>();
            // Added before Initialize, so locator.GetServices already includes this plug-in's own
            // services.
            locator.Plugins.Add(plugin);
            plugin.Initialize(locator);
            // Single throws unless exactly one settings section was registered.
            Console.WriteLine($"Plug-in: {plugin.DisplayName} {plugin.Version}, settings section {configuration.Registrations.Values.Single()}");

            var manager = plugin.GetService<IMicroscopeManager>();
            Console.WriteLine($"Microscope: {manager.MicroscopeModel}, mode {manager.CurrentMode}");
            manager.CurrentStagePositionChanged += (s, e) => Console.WriteLine($"Stage moved to {e.Position}");
            manager.MoveTo(null, new Position(1, 2, 0, 0, 0));
            try
            {
                // The offline manager refuses snapshots by logging a warning and throwing, so the
                // call is wrapped.
                manager.GrabSnapshot();
            }
            catch (Exception e)
            {
                Console.WriteLine($"Snapshot refused: {e.Message}");
            }

            // Copy finds its handler by the layer's PluginGuid, hence the manager's guid here.
            var tileLayer = new TileLayer("Tile set", manager.PluginGuid);
            // The context-menu command needs both values; 1.0125 is reported as a 1.25% HFW error.
            stitching.SetHfwCorrection(tileLayer, 1.0125);
            stitching.SetScanRotationOffset(tileLayer, new Angle(0.5));
            selection.CurrentLayer = tileLayer;
            // Single throws unless exactly one tile control accepts the layer.
            var tileControl = ui.TileLayerControls.Single(c => c.CanServe(tileLayer));
            Console.WriteLine($"{tileControl.Header} edits the selected layer: " +
                $"{(tileControl.Control.DataContext as TileSetEditViewModel)?.TileLayer == tileLayer}");

            var copy = (TileLayer)creation.Copy(new TileCopyParameters { Name = "Tile set copy" }, tileLayer);
            Console.WriteLine($"Copied to {copy.Name}, plug-in {copy.PluginGuid}");

            // Throws KeyNotFoundException if no add-on was registered under this menu name.
            var menu = menus.Addons["layerTreeTileLayerContextMenu"](tileLayer);
            var command = ((MenuItem)((Menu)menu).Items[0]).Command;
            // If the command is disabled, LastMessage stays null and an empty message is printed.
            if (command.CanExecute(null))
                command.Execute(null);
            Console.WriteLine($"Dialog: {dialogs.LastMessage}");

            var annotationLayer = new AnnotationLayer("Annotations", manager.PluginGuid);
            selection.CurrentLayer = annotationLayer;
            // An empty list here makes contexts[0] below throw.
            var contexts = ui.AnnotationLayerControls.Where(c => c.CanServe(annotationLayer)).Select(c => c.Control.DataContext).ToList();
            Console.WriteLine($"{contexts.Count} annotation panels share one view model: {contexts.Distinct().Count() == 1}, " +
                $"holding {annotationLayer.Name}: {(contexts[0] as AnnotationViewModel)?.CurrentLayer == annotationLayer}");
        }
    }
}
