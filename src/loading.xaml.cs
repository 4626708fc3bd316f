using System.Windows.Controls;

namespace YoToPng
{
    /// <summary>
    /// Busy indicator that the main window shows while a drop is read.
    /// </summary>
    public partial class loading : UserControl
    {
        public loading()
        {
            InitializeComponent();
        }
    }
}
