/*
 * WPF Menu code-behind for the tile layer context menu; it only loads its XAML.
 */
using System.Windows.Controls;


namespace Rendario.Applications.Perseus.Plugin.Offline.Views
{
    public partial class LayerTreeTileLayerContextMenu : Menu
    {
        public LayerTreeTileLayerContextMenu()
        {
            InitializeComponent();
        }
    }
}
