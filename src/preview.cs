/*
 * Loads an image file with GDI+ and re-encodes it as PNG in memory, returning it either as a
 * Base64 string or as a WPF BitmapImage. The source can be any format that Bitmap can read.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace YoToPng
{
    class preview
    {

        /// <summary>
        /// 根据一个本地的图片路径转成BASE64编码字符串
        /// </summary>
        /// <param name="imagefile"></param>
        /// <returns></returns>
        public static string GetBase64FromImage(string imagefile)
        {
            string strbaser64 = "";
            try
            {
                // A Bitmap keeps its file locked until it is disposed, which is why it is disposed
                // as soon as the PNG bytes have been saved.
                Bitmap bmp = new Bitmap(imagefile);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, ImageFormat.Png);
                bmp.Dispose();
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                strbaser64 = Convert.ToBase64String(arr);

            }
            catch (Exception)
            {
                // Every failure, including a missing or unreadable file, is replaced by this
                // generic exception, and the original error is not passed on.
                throw new Exception("Something wrong during convert!");
            }
            return strbaser64;
        }
        /// <summary>
        /// 根据图片路径生成PNG图像
        /// </summary>
        /// <param name="imagefile"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapImage GetImageFromFile(string imagefile)
        {
            // Unlike GetBase64FromImage, this method lets any load error propagate unchanged.
            Bitmap bmp = new Bitmap(imagefile);
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            bmp.Dispose();
            byte[] arr = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(arr, 0, (int)ms.Length);
            ms.Close();
            System.Windows.Media.Imaging.BitmapImage bmp1 = new System.Windows.Media.Imaging.BitmapImage();
            bmp1.BeginInit();
            // The PNG bytes are copied into a new stream that the BitmapImage reads from, so the
            // source file stays unlocked after the earlier dispose.
            bmp1.StreamSource = new MemoryStream(arr);
            bmp1.EndInit();
            return bmp1;
        }
    }
}
