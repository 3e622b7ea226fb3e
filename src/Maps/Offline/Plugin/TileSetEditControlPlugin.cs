using System;
using System.Windows.Controls;

using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Controls;

namespace Maps.Offline.Plugin
{
    /// <summary>
    /// Tile-set edit panel shown in the layer tree for layers owned by this plugin.
    /// </summary>
    public class TileSetEditControlPlugin : ITileLayerEditControl
    {


        /// <summary>
        /// Plugin implementing custom EditControl, which name will be also displayed in the Layer Tree GUI.
        /// </summary>
        /// <param name="control">
        /// Modifying the view of your custom Layer Edit Control
        /// </param>
        /// <param name="pluginGuid">
        /// Refers to PluginFactory
        /// </param>
        public TileSetEditControlPlugin(Control control, Guid pluginGuid)
        {
            Control = control;
            PluginGuid = pluginGuid;
        }

        /// <summary>
        /// Throws if layer is null.
        /// </summary>
        public bool CanServe(ITileLayer layer)
        {
            return layer.PluginGuid == PluginGuid;
        }

        public string Header => "Tile Set";

        public string HeaderImageResourceString { get; } = "tileset.basic.img";
        
        /// <summary>
        /// Position among the edit controls; a higher number is requested later than the annotation
        /// panels at 1 and 2.
        /// </summary>
        public int RequestedPositionInUi => 10;

        public Control Control { get; }

        public Guid PluginGuid { get; }

    }
}
