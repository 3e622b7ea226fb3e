/*
 * Wraps a WPF control, a header and a requested UI position as an annotation layer edit control.
 * It serves only annotation layers whose PluginGuid equals the GUID given at construction.
 */
using System;
using System.Windows.Controls;

using Maps.Plugins.Interfaces;
using Maps.Plugins.Interfaces.Controls;

namespace Maps.Offline.Plugin
{
    public class AnnotationControlPlugin : IAnnotationLayerEditControl
    {
        public AnnotationControlPlugin(string header, Control control, int position, Guid pluginGuid)
        {
            Header = header;
            Control = control;
            RequestedPositionInUi = position;
            PluginGuid = pluginGuid;
           
        }
        /// <summary>
        /// Matching on PluginGuid ties this control to layers owned by the same plugin.
        /// </summary>
        public bool CanServe(IAnnotationLayer layer)
        {
            return layer.PluginGuid == PluginGuid;
        }

        public Guid PluginGuid { get; }
        public Control Control { get; }
        public string Header { get; }
        public int RequestedPositionInUi { get; }
    }
}
