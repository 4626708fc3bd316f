/*
 * Settings window for jpg quality, png quality, automatic webp output and the webp save folder.
 * Each change is written to the current user's Software\YoTuPng\Activate registry key as it
 * happens, so nothing needs saving on close. The caller passes the current values into the
 * four-argument constructor as strings. The png slider runs in reverse: it shows 12 minus the
 * stored png_speed, and its handler converts back before storing. When the system language is not
 * Simplified Chinese, the labels and tooltips are switched to English.
 */
using System;
using System.Windows;
using YoToPng.Setting;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Input;

namespace YoToPng.Setting
{
    /// <summary>
    /// setting.xaml 的交互逻辑
    /// </summary>
    public partial class setting : Window
    {
        /// <summary>
        /// Opened once when the window is built and kept open for its lifetime; every handler below
        /// writes through this key.
        /// </summary>
        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");
        Registry Registry = new Registry();
        public int png_speed;
        public int jpg_speed;
        public bool webp_bool = true;
        public string webp_path = "";


        /// <summary>
        /// With no arguments the fields keep their defaults: jpg slider 0, png slider 12 (12 - 0),
        /// webp checked and an empty path.
        /// </summary>
        public setting()
        {
            InitializeComponent();
            if (Chinese.IsChineseSimple() == false)
            {
                title.Content = "Setting";
                bt.ToolTip = "Close";
                jpg_t.Content = "jpg Quality";
                jpg_t.FontSize = 9;
                png_t.Content = "png Quality";
                png_t.FontSize = 9;
                webp_t.Content = "Generated webp";
                webp_t.FontSize = 8;
                webplj.Text = "Webp saves the location";
                webplj.ToolTip = "Webp image batch export path";
                webp_p.ToolTip = "Select the webp image export path, or the same path as the original image if not selected";
                hf.Content = "Restore Default ";
                webpsc.ToolTip = "Whether to automatically generate webp images while compressing";

            }
            jpg_zl.Value = jpg_speed;
            png_zl.Value = 12 - png_speed;
            webpsc.IsChecked = webp_bool;
            // This replaces the English placeholder set above with webp_path, which is empty here.
            webplj.Text =  webp_path;
        }
        public setting(string _png_speed,string _jpg_speed,bool _webp_bool,string _webp_path)

        {
            InitializeComponent();
            if (Chinese.IsChineseSimple() == false)
            {
                title.Content = "Setting";
                bt.ToolTip = "Close";
                jpg_t.Content = "jpg Quality";
                jpg_t.FontSize = 9;
                png_t.Content = "png Quality";
                png_t.FontSize = 9;
                webp_t.Content = "Output webp";
                webp_t.FontSize = 8;
                webplj.Text = "Webp saves the location";
                webplj.ToolTip = "Webp image batch export path";
                webpsc.ToolTip = "Whether to automatically generate webp images while compressing";
                webp_p.ToolTip = "Select the webp image export path, or the same path as the original image if not selected";

                hf.Content = "Restore";
                hf.ToolTip = "Restore all Settings to default";
            }
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for
            // non-numeric text.
            png_speed = Convert.ToInt32(_png_speed);
            jpg_speed = Convert.ToInt32(_jpg_speed);
            webp_bool = _webp_bool;
            webp_path = _webp_path;

            jpg_zl.Value = jpg_speed;
            // For example, a stored png_speed of 3 puts the slider at 9.
            png_zl.Value = 12 - png_speed;
            webpsc.IsChecked = webp_bool;
            // A null or empty path falls back to the localized placeholder text instead of showing
            // a blank box.
            if (webp_path != "" && webp_path!=null)
            {
                webplj.Text = webp_path;
            }
            else
            {
                if (Chinese.IsChineseSimple() == false)
                {
                    webplj.Text = "Webp saves the location";
                }
                else
                {
                    webplj.Text = "webp保存位置";
                }
            }
        }
        #region 关闭按钮
        /// <summary>
		/// 关闭按钮点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        #region jpg品质滑动值改变
        private void Jpg_zl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
			// The slider value is stored as text, e.g. 70 becomes "70", matching the string form
			// used by the restore defaults.
			key1.SetValue("jpg_speed",Convert.ToString(e.NewValue));
        }
        #endregion


        #region png品质滑动值改变
        private void Png_zl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Undoes the slider inversion before storing: a slider at 9 is saved as "3".
            key1.SetValue("png_speed",(Convert.ToString(12 - e.NewValue)));

        }
        #endregion

        #region 鼠标左键点击
        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            //拖动标题栏窗口
            Point ponit = e.GetPosition(gridTitleBar);
            bool isDown = e.LeftButton == MouseButtonState.Pressed;
            // The point is measured relative to gridTitleBar, so only presses inside its width and
            // height start a drag.
            bool isYPos = ponit.Y >= 0 && ponit.Y < gridTitleBar.ActualHeight;
            if (isDown && isYPos && ponit.X >= 0 && ponit.X < gridTitleBar.ActualWidth)
                this.DragMove();

        }
        #endregion

        #region webp
        private void Webpsc_Click(object sender, RoutedEventArgs e)
        {
			// IsChecked.Value throws if the box is in the indeterminate (null) state; the bool is
			// passed as an object, so the registry keeps its text form ("True"/"False").
			key1.SetValue("webp_bool",webpsc.IsChecked.Value);
        }
        #endregion
        #region 恢复默认
        /// <summary>
        /// 恢复默认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		 private void Button_Click_1(object sender, RoutedEventArgs e)
        {

			// Defaults are written first and then read back, so the controls show exactly what is
			// stored; png "3" puts the slider at 9 and webp is turned off.
			key1.SetValue("jpg_speed", "70");
			key1.SetValue("png_speed", "3");
			key1.SetValue("webp_bool", false);
			key1.SetValue("webp_path", "");
            jpg_zl.Value = Convert.ToDouble(key1.GetValue("jpg_speed"));
            png_zl.Value = 12 - Convert.ToDouble(key1.GetValue("png_speed"));
            webpsc.IsChecked = Convert.ToBoolean(key1.GetValue("webp_bool"));
            // The stored path is now empty, so the box shows the placeholder instead.
            if (Chinese.IsChineseSimple() == false)
            {
                webplj.Text = "Webp saves the location";
            }
            else
            {
                webplj.Text="webp保存位置";
            }
        }
        #endregion
        #region 弹出选择webp保存路径的窗口
        /// <summary>
        /// 弹出选择webp保存路径的窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog m_Dialog = new FolderBrowserDialog();

            if (Chinese.IsChineseSimple() == false)
            {
                m_Dialog.Description = "Please select the webp image save path";
            }
            else
            {
                m_Dialog.Description = "请选择webp图片保存路径";
            }

            // Cancelling the dialog leaves both the stored path and the text box unchanged.
            if (m_Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A trailing backslash is appended so a file name can be joined directly, e.g.
                // D:\out becomes D:\out\.
                key1.SetValue("webp_path", m_Dialog.SelectedPath + "\\");
                webplj.Text = m_Dialog.SelectedPath + "\\" ;

            }
        }
        #endregion
    }
}
