/*
 * Code-behind for the advanced annotation view; it only loads its XAML.
 */
using Maps.Plugins.Views;

namespace Maps.Offline.Plugin.Views
{
    public partial class AnnotationAdvancedControl : UserControlBase
    {
        public AnnotationAdvancedControl()
        {
            InitializeComponent();
        }
    }
}
