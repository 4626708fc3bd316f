using System.Windows;

namespace YoToPng.MessageBox
{
    /// <summary>
    /// MessageBoxOk.xaml 的交互逻辑: the message with one OK button that closes the box.
    /// </summary>
    public partial class MessageBoxOk : Window
    {
        public MessageBoxOk(string mess)
        {
            InitializeComponent();
            message.Text = mess;
            if (Chinese.IsChineseSimple() == false)
            {
                Title = "tips";
                ok.Content = "OK";
            }
        }
        public MessageBoxOk(string mess, string _title) : this(mess)
        {
            Title = _title;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
