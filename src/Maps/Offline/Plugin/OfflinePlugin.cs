/*
 * Offline plugin factory exported through MEF. Initialize wires it into the host's services: it
 * registers its configuration name, an OfflineMicroscopeManager as its only service, a tile layer
 * copy handler and a tile set edit control plugin. When UI is requested, it also adds the
 * annotation edit controls and a layer tree context menu. After that, each current-layer change
 * from ISelectionService rebuilds the tile set view model and retargets one shared annotation view
 * model under a single lock. The resulting DataContext updates go to the controls through the
 * dispatcher. The fixed plugin GUID links everything it registers, so its edit controls serve only
 * layers carrying that GUID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Controls;

using Maps.Common.PerseusBase.Settings;
using Maps.Offline.Plugin.Manager;
using Maps.Offline.Plugin.Views;
using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Controls;
using Maps.Plugins.Interfaces.Services;
using Maps.Plugins.Interfaces.Services.DialogService;
using Maps.Plugins.Interfaces.Workflow;
using Maps.Plugins.ViewModels;

using AnnotationViewModel = Maps.Plugins.ViewModels.AnnotationViewModel;

namespace Maps.Offline.Plugin
{
    /// <summary>
    /// InheritedExport makes MEF export this class, and any subclass of it, as IPluginFactory.
    /// </summary>
    [InheritedExport(typeof(IPluginFactory))]
    public class OfflinePlugin : IPluginFactory
    {
        /// <summary>
        /// Fixed identity returned as PluginGuid. It is used for the configuration registration,
        /// the edit controls, the menu addon, the microscope manager and copied tile layers.
        /// </summary>
        private static readonly Guid guid = new Guid("{716C1DD3-03C5-4BE9-B0AE-62379FF96168}");
        #region IPluginFactory Implementation
        private List<object> pluginList;
        private IServiceLocator serviceLocator;
        private ISelectionService selectionService;
        private IDispatcherService dispatcherService;
        private ILayersManagerService layersManagerService;
        /// <summary>
        /// Serializes the selection-change handler, so replacing the tile set view model and
        /// retargeting the annotation view model never interleave between two events.
        /// </summary>
        private readonly object tileSetSyncObject = new object();
        private TileSetControl tileSetControl;
        private TileSetEditViewModel tileSetEditViewModel;
        private AnnotationBasicControl annotationBasicControl;
        private AnnotationAdvancedControl annotationAdvancedControl;
        private OfflineMicroscopeManager offlineMicroscopeManager;
        private AnnotationViewModel annotationViewModel;
        


        /// <summary>
        /// Same as calling Initialize with initializeUI set to true, which creates every WPF
        /// control.
        /// </summary>
        public void Initialize(IServiceLocator serviceLocator)
        {
            Initialize(serviceLocator, true);
        }

        public void Initialize(IServiceLocator serviceLocator, bool initializeUI)
        {
            // Kept because the lazy AnnotationViewModel property and the selection handler resolve
            // services through it later.
            this.serviceLocator = serviceLocator;
            var configurationProvider = serviceLocator.GetService<IConfigurationProvider>();
            configurationProvider.Register(guid, "Offline");


            IUIPopulationService uiService = serviceLocator.GetService<IUIPopulationService>();
            this.selectionService = serviceLocator.GetService<ISelectionService>();
            this.dispatcherService = serviceLocator.GetService<IDispatcherService>();
            // The handler null-checks the controls, so it still works when initializeUI is false
            // and no controls are created.
            selectionService.CurrentLayerChanged += selectionService_CurrentLayerChanged;

            // register my MicroScope Manager
            offlineMicroscopeManager = new OfflineMicroscopeManager(PluginGuid);
            // GetService and GetServices search this list, so the offline manager is the only
            // service the factory exposes. Those methods need Initialize to have run first,
            // because the list is null before then.
            pluginList = new List<object> { offlineMicroscopeManager };


            layersManagerService = serviceLocator.GetService<ILayersManagerService>();

            // Copies of this plugin's tile layers go through CreateTileLayerCopyHandler, so each
            // copy keeps this plugin's GUID.
            serviceLocator.GetService<ITileLayerCreationService>().
                RegisterTileCopyHandler(PluginGuid, CreateTileLayerCopyHandler);

            // TileSet edit control
            if (initializeUI)
                tileSetControl = new TileSetControl();
            uiService.AddControl(new TileSetEditControlPlugin(tileSetControl, PluginGuid));

            // Annotation edit controls
            if (initializeUI)
            {
                annotationBasicControl = new AnnotationBasicControl();
                annotationAdvancedControl = new AnnotationAdvancedControl();
                uiService.AddControl(new AnnotationControlPlugin("Annotation", annotationBasicControl, 1, PluginGuid));
                uiService.AddControl(new AnnotationControlPlugin("Advanced", annotationAdvancedControl, 2, PluginGuid));

                // One view model instance is shared by every menu the addon factory below builds.
                var layerTreeTileLayerContextMenuViewModel = new Rendario.Applications.Perseus.Plugin.Offline.ViewModels.LayerTreeTileLayerContextMenuViewModel(selectionService, dispatcherService, serviceLocator.GetService<IDialogService>(), serviceLocator.GetService<IStitchingService>());

                var menuService = serviceLocator.GetService<IMenuPopulationService>();
                menuService.RegisterMenuAddon("layerTreeTileLayerContextMenu", PluginGuid,
                    _ => new Rendario.Applications.Perseus.Plugin.Offline.Views.LayerTreeTileLayerContextMenu()
                    {
                        DataContext = layerTreeTileLayerContextMenuViewModel
                    });
            }

            // set histogram tails when running online
            if (OfflineMicroscopeManager.Online)
            {
                // In online mode each histogram tail defaults to 1 percent, but a tail that is
                // already set keeps its value. The step is skipped when no settings object is
                // returned.
                var histogramSettings = serviceLocator.GetService<IApplicationService>().GetSettings<IHistogramSettings>();
                if (histogramSettings != null)
                {
                    if (!histogramSettings.WhiteTailSet)
                        histogramSettings.WhiteTailPercent = 1f;
                    if (!histogramSettings.BlackTailSet)
                        histogramSettings.BlackTailPercent = 1f;
                }
                
            } 
        }

        /// <summary>
        /// Built lazily on first read, which happens in the selection handler, so it considers
        /// every microscope manager registered by then. The loop keeps the last manager whose
        /// PluginGuid differs from this plugin's: with the offline manager and one other
        /// registered, it picks the other. When only the offline one exists, it falls back to
        /// offlineMicroscopeManager.
        /// </summary>
        private AnnotationViewModel AnnotationViewModel
        {
            get
            {
                if (annotationViewModel == null)
                {
                    IMicroscopeManager currentMicroscopeManager = null;
                    foreach (var microscopeManager in serviceLocator.GetServices<IMicroscopeManager>())
                    {
                        if (!microscopeManager.PluginGuid.Equals(PluginGuid))
                        {
                            currentMicroscopeManager = microscopeManager;
                        }
                    }

                    if (currentMicroscopeManager == null)
                    {
                        currentMicroscopeManager = offlineMicroscopeManager;
                    }
                    annotationViewModel = new AnnotationViewModel(serviceLocator, currentMicroscopeManager);
                }
                return annotationViewModel;
            }
        }


        /// <summary>
        /// Runs on the thread that raises CurrentLayerChanged. View models are built here under the
        /// lock, while DataContext assignments are queued to the UI thread with BeginInvoke.
        /// </summary>
        private void selectionService_CurrentLayerChanged(object sender, EventArgs e)
        {
            lock (tileSetSyncObject)
            {
                if (tileSetControl != null)
                {
                    // Captures the previous view model so it is disposed only after the control
                    // has been switched away from it on the UI thread.
                    var oldViewModel = tileSetEditViewModel;
                    // A selection that is not a tile layer gives null, which clears the tile set
                    // control.
                    tileSetEditViewModel = selectionService.CurrentLayer is ITileLayer tileLayer
                        ? new TileSetEditViewModel(serviceLocator, null, tileLayer)
                        : null;
                    dispatcherService.BeginInvoke(() =>
                    {
                        // Reads the field when the queued call runs, so it binds the newest view
                        // model even if a later change has replaced it since.
                        tileSetControl.DataContext = tileSetEditViewModel;
                        oldViewModel?.Dispose();
                    });
                }
            
                // The annotation view model is reused across selections; only its CurrentLayer
                // changes, whatever kind of layer is selected.
                AnnotationViewModel.CurrentLayer = selectionService.CurrentLayer;
                dispatcherService.BeginInvoke(() =>
                {
                    // These controls are null when Initialize ran without UI.
                    if (annotationBasicControl != null)
                    {
                        annotationBasicControl.DataContext = AnnotationViewModel;
                    }

                    if (annotationAdvancedControl != null)
                    {
                        annotationAdvancedControl.DataContext = AnnotationViewModel;
                    }
                });
            }
        }

        /// <summary>
        /// Passes PluginGuid to the copy and sets it again on the result. The tile set and
        /// annotation edit controls compare PluginGuid in CanServe, so they keep serving the copied
        /// layer.
        /// </summary>
        private ITileLayer CreateTileLayerCopyHandler(TileCopyParameters parameters, ITileLayer tileLayerToCopy)
        {
            var newLayer = layersManagerService.CopyTileLayer(parameters.Name, parameters.TargetGroup, parameters.Position, tileLayerToCopy, PluginGuid);
            newLayer.PluginGuid = PluginGuid;
            return newLayer;
        }

        public string DisplayName
        {
            get { return "Offline"; }
        }

        public Version Version
        {
            // Reports the version of this plugin's assembly, not the host application's.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        /// <summary>
        /// Returns the first pluginList entry assignable to T, or null. For example, T =
        /// IMicroscopeManager gives the offline manager.
        /// </summary>
        public T GetService<T>() where T : class
        {
            foreach (var plugin in pluginList)
            {
                if (plugin is T service)
                    return service;
            }
            return null;
        }

        /// <summary>
        /// Returns a new list of every matching entry, which is empty rather than null when none
        /// match.
        /// </summary>
        public IEnumerable<T> GetServices<T>() where T : class
        {
            var result = new List<T>();
            foreach (var plugin in pluginList)
            {
                if (plugin is T service)
                    result.Add(service);
            }
            return result;
        }

        #endregion


        public Guid PluginGuid { get { return guid; } }

        #region IPlugin Implementation
        public bool Active { get { return true; } }

        public void Close()
        {
        }
        #endregion



        public IList<IWorkflow> GetWorkflows()
        {
            return new List<IWorkflow>();
        }

        public void InitializeWorkflows(IWorkflowCreator creator)
        { }

        public IApplicationState DefaultState { get { return null; } }


    }
}
