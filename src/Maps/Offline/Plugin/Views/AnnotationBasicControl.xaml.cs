/*
 * Code-behind for the basic annotation view. It exposes its DataContext as an AnnotationViewModel
 * and tells that model when a text box loses focus.
 */
using System.Windows;
using System.Windows.Controls;

using Maps.Plugins.Views;
using Maps.Plugins.ViewModels;


namespace Maps.Offline.Plugin.Views
{
    public partial class AnnotationBasicControl : UserControlBase
    {
        public AnnotationViewModel ViewModel => DataContext as AnnotationViewModel;

        public AnnotationBasicControl()
        {
            InitializeComponent();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.OnLostFocus();
        }
    }
}
