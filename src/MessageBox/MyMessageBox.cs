/*
 * Builds a MessageBoxOk window from a message and an optional title, and shows it either modeless
 * (Show) or modal (ShowDialog). The overloads that take an owner window center the box over that
 * window. ShowDialog only handles the OK style; for any other style value it shows nothing and
 * returns false.
 */
using System.Windows;
namespace YoToPng.MessageBox
{
    class MyMessageBox
    {
        /// <summary>
        /// 返回值
        /// </summary>
        public static int OK;
        MainWindow main = new MainWindow();
        public MyMessageBox()
        {

        }

        /// <summary>
        /// 有确定按钮的样式-非阻塞模式
        /// </summary>
        /// <param name="mess">显示信息</param>
        public static void Show(string mess)
        {
            MessageBoxOk mb = new MessageBoxOk(mess);
            mb.Show();
        }
        /// <summary>
        /// 有确定按钮的样式-非阻塞模式
        /// </summary>
        /// <param name="mess">显示信息</param>
        public static void Show(string mess,string _title,Window a)
        {
            MessageBoxOk mb = new MessageBoxOk(mess, _title);
            // CenterOwner only takes effect once Owner is set, so both are assigned before Show.
            mb.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            mb.Owner = a;

            mb.Show();
        }
        /// <summary>
        /// 阻塞模式显示
        /// </summary>
        /// <param name="mess">内容</param>
        /// <param name="style">样式</param>
        /// <returns></returns>
        public static bool? ShowDialog(string mess,int style,Window a)
        {

            switch (style)
            {
                case (int)MyMessageBoxStyle.OK:
                    MessageBoxOk mbOk = new MessageBoxOk(mess);
                    mbOk.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    mbOk.Owner = a;
                    // Blocks until the box closes and returns its DialogResult, which the caller
                    // receives unchanged.
                    return mbOk.ShowDialog();
                default:
                    // Any style other than OK gets no window at all, so callers see false without
                    // the user being asked.
                    return false;
            }
        }
        /// <summary>
        /// 阻塞模式显示
        /// </summary>
        /// <param name="mess">内容</param>
        /// <param name="style">样式</param>
        /// <returns></returns>
        public static bool? ShowDialog(string mess,string _title, int style, Window a)
        {

            switch (style)
            {
                case (int)MyMessageBoxStyle.OK:
                    MessageBoxOk mbOk = new MessageBoxOk(mess, _title);
                    mbOk.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    mbOk.Owner = a;
                    return mbOk.ShowDialog();
                default:
                    return false;
            }
        }

    }
}
