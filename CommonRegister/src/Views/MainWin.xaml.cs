using System.Windows;

namespace CommonRegister.Views
{
    /// <summary>
    /// The old register window over the native licence (DataContext: MainViewModel).
    /// </summary>
    public partial class MainWin : Window
    {
        public MainWin()
        {
            InitializeComponent();
        }
    }
}
