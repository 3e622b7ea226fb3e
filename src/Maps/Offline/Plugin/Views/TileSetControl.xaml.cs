using Maps.Plugins.Views;

namespace Maps.Offline.Plugin.Views
{
    /// <summary>
    /// Interaction logic for TileSetControl.xaml
    /// </summary>
    public partial class TileSetControl : UserControlBase
    {
        /// <summary>
        /// Tile-set panel whose DataContext is swapped whenever the current layer changes.
        /// </summary>
        public TileSetControl()
        {
            InitializeComponent();
        }
    }
}
