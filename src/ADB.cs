/*
 * Copies an embedded resource out of the assembly into a temp folder and starts command-line tools
 * from that folder. File_LC uses the ADB type only to reach the assembly that holds the resource.
 * ADB.temp_path is the shared base folder, and every launcher looks for its executable under a
 * Tool subfolder of it, so those files must be in place before any launcher is called. Command
 * starts adb and returns at once, jt runs a batch file and waits for it, and ReadToEnd waits and
 * returns everything the tool printed.
 */
using System;
using System.IO;
using System.Diagnostics;
namespace YoToPng
{
    class File_LC
    {
        /// <summary>
        /// Writes the manifest resource named by file into temp_path, naming the output by removing
        /// the "YoToPng.Tool." prefix; for example "YoToPng.Tool.a.exe" becomes temp_path +
        /// "a.exe". The two branches copy in the same way, and the first one only creates the
        /// folder beforehand. Any exception, such as an unknown resource name giving a null stream,
        /// is shown in a message box and not rethrown.
        /// </summary>
        public static void LC(string file, string temp_path)
        {
            try
            {
                // File.Create does not create missing folders, so the directory has to exist
                // before the copy.
                if (!Directory.Exists(temp_path))//如果不存在就创建file文件夹
                {
                    Directory.CreateDirectory(temp_path);
                    //读取到流中
                    Stream stream = typeof(ADB).Assembly.GetManifestResourceStream(file);
                    //文件创建
                    FileStream fileStream = File.Create(temp_path + file.Replace("YoToPng.Tool.", ""));
                    //将流写入文件
                    stream.CopyTo(fileStream);
                    //释放资源
                    fileStream.Close();
                    stream.Close();
                    Console.Read();
                }
                else
                {
                    //读取到流中
                    Stream stream = typeof(ADB).Assembly.GetManifestResourceStream(file);
                    //文件创建
                    FileStream fileStream = File.Create(temp_path + file.Replace("YoToPng.Tool.", ""));
                    //将流写入文件
                    stream.CopyTo(fileStream);
                    //释放资源
                    fileStream.Close();
                    stream.Close();
                    Console.Read();
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

        }
    }
    class ADB
    {
        /// <summary>
        /// GetTempPath already ends in a backslash, and the launchers below append "\\Tool\\..." to
        /// this value, which gives repeated separators that Windows path parsing accepts.
        /// </summary>
        public static string temp_path = System.IO.Path.GetTempPath()+ "\\YoToPng\\";//common tm temp文件夹路径
        /// <summary>
        /// Starts the adb.exe under adb_mn with the given arguments and does not wait for it or
        /// read its output.
        /// </summary>
        public static void Command(string command)
        {
            Process ProcessThumbnail = new Process();
            ProcessThumbnail.StartInfo.FileName = temp_path + "\\Tool\\adb_mn\\adb.exe";
            ProcessThumbnail.StartInfo.Arguments = " " + command;
            //hiddenWindow
            ProcessThumbnail.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            ProcessThumbnail.Start();

        }

        /// <summary>
        /// Runs c.bat with adb_mn as its working directory, so relative paths inside the batch
        /// resolve there, and blocks until the batch finishes.
        /// </summary>
        public static void jt()
        {
            Process p = new Process();
            p.StartInfo.WorkingDirectory = temp_path + "\\Tool\\adb_mn";
            p.StartInfo.FileName = "c.bat";
            //不让开窗，即运行时是后台
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.Start();
            //等待运行结束
            p.WaitForExit();
        }
        /// <summary>
        /// Runs the adb.exe under adb_sj, which is a different folder from the one Command uses,
        /// and returns its whole standard output as a single string once the process exits.
        /// </summary>
        public static string ReadToEnd(string command)
        {
            Process p = new Process();
            p.StartInfo.FileName = temp_path + "\\Tool\\adb_sj\\adb.exe";
            p.StartInfo.Arguments = " " + command;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;//hidden
            // Redirecting the standard streams requires UseShellExecute to be false.
            p.StartInfo.UseShellExecute = false;//start echo
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = false;//stop echo
            p.Start();
            // Reading to the end before WaitForExit keeps a child that fills the output pipe from
            // blocking while both processes wait on each other.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            p.Close();

            return output;
        }
        /// <summary>
        /// 关闭外部程序|用adb pull复制出来后解除封锁
        /// </summary>
        /// <param name="processName"></param>
        private static void KillProcess(string processName)
        {
            // ProcessName has no ".exe" suffix, so callers pass "adb" rather than "adb.exe"; every
            // process with that name is killed.
            System.Diagnostics.Process[] p = System.Diagnostics.Process.GetProcesses();
            foreach (System.Diagnostics.Process pr in p)
            {

                if (pr.ProcessName == processName)
                {
                    pr.Kill();
                }
            }
        }
    }
}
