/*
 * Recursively copies a folder tree. A missing source folder makes the call return without doing
 * anything, and missing target folders are created on the way down.
 */
using System.IO;
using Microsoft.Win32;
using System.Windows;
using MySql.Data.MySqlClient;
using System.Security.Cryptography;
namespace YoToPng
{
    class backup
    {
        public static void CopyDir(string fromDir, string toDir)
        {
            if (!Directory.Exists(fromDir))
            {
                return;
            }
            if (!Directory.Exists(toDir))
            {
                Directory.CreateDirectory(toDir);
            }
            foreach (string fromFile in Directory.GetFiles(fromDir))
            {
                string fileName = Path.GetFileName(fromFile);
                string toFile = Path.Combine(toDir, fileName);
                // File.Copy without an overwrite flag throws when the target file already exists,
                // which stops the copy partway through.
                File.Copy(fromFile, toFile);
            }
            foreach (string fromSubDir in Directory.GetDirectories(fromDir))
            {
                string subDirName = Path.GetFileName(fromSubDir);
                string toSubDir = Path.Combine(toDir, subDirName);
                CopyDir(fromSubDir, toSubDir);
            }
        }
    }
}
