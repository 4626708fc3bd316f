/*
 * About window with paired Chinese and English labels. When the thread culture is anything other
 * than zh-CN, the constructor hides the Chinese elements and shows the English ones. The handlers
 * close the window, open the site page for the current language, or show a feedback message.
 */
using System.Windows;

namespace YoToPng
{
    /// <summary>
    /// tipa.xaml 的交互逻辑
    /// </summary>
    public partial class tipa : Window
    {
        public tipa()
        {
            // InitializeComponent must run first, because the named elements changed below only
            // exist after it.
            InitializeComponent();
            if (Chinese.IsChineseSimple() == false)
            {
                name_cn.Visibility = System.Windows.Visibility.Collapsed;
                name_en.Visibility = System.Windows.Visibility.Visible;

                bq_cn.Visibility = System.Windows.Visibility.Collapsed;
                bq_en.Visibility = System.Windows.Visibility.Visible;

                lj_cn.Visibility = System.Windows.Visibility.Collapsed;
                lj_en.Visibility = System.Windows.Visibility.Visible;
                bt.ToolTip = "Close";
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Process.Start with a non-executable string hands it to the shell, which opens it with
        /// the default handler; the culture check decides which language page is opened.
        /// </summary>
        private void Label_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Chinese.IsChineseSimple())
            {
                System.Diagnostics.Process.Start("www.imagetool.example/cn");
            }
            else
            {
                System.Diagnostics.Process.Start("www.imagetool.example/en");
            }
            
        }
       

        private void Label_MouseUp1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        { 
            // System.Windows.Forms.MessageBox is used here, while the other files use the WPF
            // MessageBox.
            if (Chinese.IsChineseSimple())
            { 
                System.Windows.Forms.MessageBox.Show("请发邮件到：feedback@imagetool.example", "意见反馈");
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Email: feedback@imagetool.example", "Feedback");
            }
            
        }
        
       
    }
}
