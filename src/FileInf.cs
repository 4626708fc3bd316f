/*
 * Holds one image entry: its original, temporary and new paths, its old and new sizes as display
 * text, a savings label, a preview image and a colour. FileInfList fills the name, original path
 * and old size, and Compress.CompressFile fills the new path, new size, savings label and colour.
 */
using System.Drawing;
using System.Drawing.Imaging;
namespace YoToPng
{
    public class FileInf
    {
        public int id { get; set; }
        public System.Windows.Media.Imaging.BitmapImage image { get; set; }
        public string name { get; set; }
        public string size_Old { get; set; }
        public string size_New { get; set; }
        public string size_percentage { get; set; }
        public string path_Old { get; set; }
        public string path_temp { get; set; }
        public string path_New { get; set; }
        public System.Windows.Media.Color file_Color { get; set; }
    }
}
