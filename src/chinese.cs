/*
 * Returns true only for the exact culture name zh-CN, so other Chinese cultures count as not
 * Chinese.
 */
namespace YoToPng
{
    class Chinese
    {
        public static bool IsChineseSimple()
        {
            return System.Threading.Thread.CurrentThread.CurrentCulture.Name == "zh-CN";
        }
    }
}
