using System.Windows;

namespace RentaVia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The view model is the binding source for the window, so it must be set after
            // InitializeComponent has built the controls.
            DataContext = new ViewModel();
        }
    }
}
