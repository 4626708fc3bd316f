/*
 * Compresses one PNG or JPG with a bundled encoder and writes the result into a compress folder
 * under the temp path. It then reports the outcome as a single FileInf holding the savings text,
 * the new size and a display colour. The webp method converts an image to WebP using cwebp. The
 * constructor loads four settings from a per-user registry key and writes the default back for any
 * value that is missing. GenerateCheckCode provides random temporary names, so cwebp always writes
 * to a fresh file that is then moved to the final name.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace YoToPng
{
    class Compress
    { 
        /// <summary>
        /// GetTempPath ends in a separator, and the tool and output paths below are appended to it.
        /// </summary>
        public string temp_path = Path.GetTempPath();
        /// <summary>
        /// png_speed goes to pngquant as --speed and jpg_speed goes to cjpeg as -quality; they are
        /// kept as strings because they are read back from the registry by casting to string.
        /// </summary>
        public string png_speed = "3";
        public string jpg_speed = "70";
        public bool webp_bool = false;
        public string webp_path = "";
        /// <summary>
        /// Counter that GenerateCheckCode adds to its seed and uses as a shift amount; it grows by
        /// one on every call.
        /// </summary>
        int rep = 0;//验证码流水
        public Compress()
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, so the reads below
            // never run against a missing key.
            RegistryKey key1 = Registry.CurrentUser.CreateSubKey("Software\\YoTuPng\\Activate");
            if (key1.GetValue("png_speed") != null)
            {
                png_speed = (string)key1.GetValue("png_speed");//获取键值值
            }
            else
            {
                key1.SetValue("png_speed", png_speed);//设置键值值 
            }
            if (key1.GetValue("jpg_speed") != null)
            {
                jpg_speed = (string)key1.GetValue("jpg_speed");//获取键值值
            }
            else
            {
                key1.SetValue("jpg_speed", jpg_speed);//设置键值值 
            }
            if (key1.GetValue("webp_bool") != null)
            {
                // SetValue stores the bool below as its text, "True" or "False", so the flag is
                // read back by comparing strings; any other text counts as false.
                if ((string)key1.GetValue("webp_bool") == "True")
                {
                    webp_bool = true;
                }
                else
                {
                    webp_bool = false;
                }
            }
            else
            {
                key1.SetValue("webp_bool", webp_bool);//设置键值值 
            }
            if (key1.GetValue("webp_path") != null)
            {
                webp_path = (string)key1.GetValue("webp_path");//获取键值值
            }
            else
            {
                key1.SetValue("webp_path", webp_path);//设置键值值 
            }
        }
        /// <summary>
        /// Always returns a list with exactly one item. The outcome depends only on whether the
        /// compress folder holds a file with the source's name and whether that file is smaller
        /// than the source. Only path_New, size_percentage, size_New and file_Color are filled
        /// here.
        /// </summary>
        public List<FileInf> CompressFile(string path)
        {
            List<FileInf> fileList = new List<FileInf>();
            // Extension match ignores case; ".jpeg" runs no encoder and falls through to the
            // "Least" result.
            if (System.IO.Path.GetExtension(path).ToLower() == ".png")
            {
                System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                ProcessThumbnail.StartInfo.FileName = temp_path + "\\YoToPng\\Tool\\pngquant-mod.exe";
                // -f overwrites an earlier output, and --skip-if-larger writes nothing when the
                // result would not be smaller, which leads to the "Least" branch below. "--" ends
                // the options, so a path starting with "-" is not read as a flag.
                ProcessThumbnail.StartInfo.Arguments = " -f --skip-if-larger --speed " + png_speed + " -o " + "\"" + temp_path + "\\YoToPng\\compress\\" + System.IO.Path.GetFileName(path) + "\"" + " -- " + "\"" + path + "\"";

                //hiddenWindow
                ProcessThumbnail.StartInfo.CreateNoWindow = false;
                ProcessThumbnail.StartInfo.UseShellExecute = true;
                ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ProcessThumbnail.Start();
                // The wait makes sure the output file is complete before its existence and size
                // are checked below.
                ProcessThumbnail.WaitForExit();
                ProcessThumbnail.Dispose();
            }
            else if (System.IO.Path.GetExtension(path).ToLower() == ".jpg")
            {
                System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                // temp_path already ends in a separator, so this path resolves to the same Tool
                // folder as the PNG branch.
                ProcessThumbnail.StartInfo.FileName = temp_path + "YoToPng\\Tool\\cjpeg-mod.exe";
                ProcessThumbnail.StartInfo.Arguments = " -quality " + jpg_speed + " -outfile " + "\"" + temp_path + "\\YoToPng\\compress\\" + System.IO.Path.GetFileName(path) + "\"" + " " + "\"" + path + "\"";
                //hiddenWindow
                ProcessThumbnail.StartInfo.CreateNoWindow = false;
                ProcessThumbnail.StartInfo.UseShellExecute = true;
                ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ProcessThumbnail.Start();
                ProcessThumbnail.WaitForExit();
                ProcessThumbnail.Dispose();
            }
            var file_size = new FileInf { name = "" };
            fileList.Add(file_size);


            // The lookup uses the file name alone, so any file with that name already in the
            // compress folder is taken as this call's output.
            if (File.Exists(temp_path + "\\YoToPng\\compress\\" + Path.GetFileName(path)) == true)
            {
                fileList[0].path_New = temp_path + "\\YoToPng\\compress\\" + Path.GetFileName(path);

                FileInfo fileInfo = new FileInfo(path);
                FileInfo _fileInfo = new FileInfo(temp_path + "\\YoToPng\\compress\\" + Path.GetFileName(path));
                // Equal sizes also go to the "Least" branch, because only a strictly smaller file
                // counts as a saving.
                if (_fileInfo.Length < fileInfo.Length)
                {

                    // Example: a 200000-byte source compressed to 150000 bytes gives 1 - 0.75 =
                    // 0.25, which is shown as "↓ 25%".
                    double percentage = Math.Round(((1.0 - _fileInfo.Length * 1.0 / fileInfo.Length) * 100), 2);
                    fileList[0].size_percentage = "↓ " + Convert.ToString(percentage) + "%";

                    string size = "0.0 B";
                    // MB is for anything over 1024 KB; e.g. 1572864 bytes shows "1.5 MB", 3072 bytes
                    // "3 KB".
                    if (_fileInfo.Length / 1024f > 1024f)
                    {
                        size = Convert.ToString(Math.Round((_fileInfo.Length / 1024f / 1024f), 2)) + " MB";
                    }
                    else if (_fileInfo.Length > 1024f)
                    {
                        size = Convert.ToString(Math.Round((_fileInfo.Length / 1024f), 2)) + " KB";
                    }
                    else
                    {
                        // Only the unit for plain bytes is localised, while "MB" and "KB" are the
                        // same in both languages.
                        if (Chinese.IsChineseSimple())
                        {
                            size = Convert.ToString(_fileInfo.Length) + " 字节";
                        }
                        else
                        {
                            size = Convert.ToString(_fileInfo.Length) + " byte";
                        }
                    }
                    fileList[0].size_New = ">>" + size;

                    // Greenish colour for a saving, while both "Least" outcomes use the reddish
                    // 250,76,68.
                    fileList[0].file_Color = System.Windows.Media.Color.FromArgb(255, 68, 250, 158);

                }
                else
                {
                    if (Chinese.IsChineseSimple())
                    {
                        fileList[0].size_percentage = "已最小";
                    }
                    else
                    {
                        fileList[0].size_percentage = "Least";
                    }
                    fileList[0].file_Color = System.Windows.Media.Color.FromArgb(255, 250, 76, 68);
                }
            }
            else
            {
                if (Chinese.IsChineseSimple())
                {
                    fileList[0].size_percentage = "已最小";
                }
                else
                {
                    fileList[0].size_percentage = "Least";
                }
                fileList[0].file_Color = System.Windows.Media.Color.FromArgb(255, 250, 76, 68);
            }

            return fileList;
        }
        /// <summary>
        /// Converts path to path's own name with a .webp extension. The output folder is webp_path
        /// when webp_bool is set and _path otherwise, and either one falls back to the source's
        /// folder when it is empty or null. Nothing runs unless File.Exists is true for path or
        /// _path. Any exception, including a failed move when cwebp produced no file, is shown in a
        /// message box.
        /// </summary>
        public void webp(string path, string _path)
        {
            
            try
            {
                if (File.Exists(path) || File.Exists(_path))
                {
                    if (webp_bool)
                    {
                        if (webp_path != "" && webp_path != null)
                        {
                            // cwebp writes to a random 8-character name first, and the result is
                            // then renamed to the final name.
                            string code = GenerateCheckCode(8);
                            System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                            ProcessThumbnail.StartInfo.FileName = temp_path + "\\YoToPng\\Tool\\cwebp.exe";
                            ProcessThumbnail.StartInfo.Arguments = " \"" + path + "\""+ " -o "+"\"" + webp_path +"\\" + code + ".webp"+"\"" ;
                            //hiddenWindow
                            ProcessThumbnail.StartInfo.CreateNoWindow = false;
                            ProcessThumbnail.StartInfo.UseShellExecute = true;
                            ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            ProcessThumbnail.Start();
                            ProcessThumbnail.WaitForExit();
                            ProcessThumbnail.Dispose();

                            // File.Move throws when the destination exists, so any earlier .webp
                            // with the final name is deleted first.
                            if (File.Exists(webp_path + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp") == true)
                            {
                                File.Delete(webp_path + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                            }

                            // With "photo.png" and code "K4B8XDZ2", this renames
                            // webp_path\K4B8XDZ2.webp to webp_path\photo.webp.
                            File.Move(webp_path + "\\" + code + ".webp", webp_path + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                        }
                        else
                        {
                            string code = GenerateCheckCode(8);
                            System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                            ProcessThumbnail.StartInfo.FileName = temp_path + "\\YoToPng\\Tool\\cwebp.exe";
                            // The folder is the source file's own folder.
                            ProcessThumbnail.StartInfo.Arguments = " \"" + path + "\"" + " -o " + "\"" + Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + code + ".webp" + "\"";
                            //hiddenWindow
                            ProcessThumbnail.StartInfo.CreateNoWindow = false;
                            ProcessThumbnail.StartInfo.UseShellExecute = true;
                            ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            ProcessThumbnail.Start();
                            ProcessThumbnail.WaitForExit();
                            ProcessThumbnail.Dispose();

                            if (File.Exists(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp") == true)
                            {
                                File.Delete(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                            }

                            File.Move(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + code + ".webp", Path.GetDirectoryName(Path.GetFullPath(path)) +"\\"+ Path.GetFileNameWithoutExtension(path) + ".webp");
                        }
                    }
                    else
                    {
                        // Same steps as the branch above, but the destination is the _path
                        // argument instead of the stored setting.
                        if (_path != "" && _path != null)
                        {
                            string code = GenerateCheckCode(8);
                            System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                            ProcessThumbnail.StartInfo.FileName = temp_path + "\\YoToPng\\Tool\\cwebp.exe";
                            ProcessThumbnail.StartInfo.Arguments = " \"" + path + "\"" + " -o " + "\"" + _path + "\\" + code + ".webp" + "\"";
                            //hiddenWindow
                            ProcessThumbnail.StartInfo.CreateNoWindow = false;
                            ProcessThumbnail.StartInfo.UseShellExecute = true;
                            ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            ProcessThumbnail.Start();
                            ProcessThumbnail.WaitForExit();
                            ProcessThumbnail.Dispose();

                            if (File.Exists(_path  + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp") == true)
                            {
                                File.Delete(_path + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                            }

                            File.Move(_path + "\\" + code + ".webp", _path + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                        }
                        else
                        {
                            string code = GenerateCheckCode(8);
                            System.Diagnostics.Process ProcessThumbnail = new System.Diagnostics.Process();
                            ProcessThumbnail.StartInfo.FileName = temp_path + "\\YoToPng\\Tool\\cwebp.exe";
                            ProcessThumbnail.StartInfo.Arguments = " \"" + path + "\"" + " -o " + "\"" + Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + code + ".webp" + "\"";
                            //hiddenWindow
                            ProcessThumbnail.StartInfo.CreateNoWindow = false;
                            ProcessThumbnail.StartInfo.UseShellExecute = true;
                            ProcessThumbnail.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            ProcessThumbnail.Start();
                            ProcessThumbnail.WaitForExit();
                            ProcessThumbnail.Dispose();

                            if (File.Exists(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp") == true)
                            {
                                File.Delete(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                            }

                            File.Move(Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + code + ".webp", Path.GetDirectoryName(Path.GetFullPath(path)) + "\\" + Path.GetFileNameWithoutExtension(path) + ".webp");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(Convert.ToString(e));
            }
        }



        /// <summary>
        /// Builds a random string of codeCount characters. For each character, an even draw becomes
        /// a digit and an odd draw becomes a letter, so digits can only be 0, 2, 4, 6 or 8, and
        /// letters can only be B, D, F and so on up to Z.
        /// </summary>
        private string GenerateCheckCode(int codeCount)
        {
            string str = string.Empty;
            long num2 = System.DateTime.Now.Ticks + this.rep;
            this.rep++;
            // The seed combines the low 32 bits of ticks plus rep with the same value shifted
            // right by the new rep, so two calls within the same tick still get different seeds.
            System.Random random = new System.Random((int)(num2 & 0xffffffffL) | (int)(num2 >> this.rep));
            for (int i = 0; i < codeCount; i++)
            {
                char ch;
                int num = random.Next();
                if ((num % 2) == 0)
                {
                    ch = (char)('0' + num % 10);
                }
                else
                {
                    ch = (char)('A' + num % 26);
                }
                str = str + ch.ToString();
            }
            return str;
        }
    }
}
