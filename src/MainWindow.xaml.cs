/*
 * Runs the main window of a drag-and-drop JPG/PNG compressor. Dropped files and folders are
 * collected into file_path, and a worker thread queues one Attribute call per new path on the
 * thread pool. Each result is posted back to the UI thread, where OnFileCompressed adds it to the
 * bound FileList and overwrites the source with the compressed output when that output is smaller.
 * Every source is first copied under a YoToPng temp folder, and those copies are what Recover
 * writes back and Empty discards. Settings live in a per-user registry key that is reread before
 * each use, and startup only prepares anything after a reported connection and a passing
 * _Activate.注册() call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.Threading;
using YoToPng.MessageBox;

namespace YoToPng {
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// wininet's InternetGetConnectedState reports whether the machine has a connection. The
        /// constructor only does its setup when it returns true, and it never reads the out value
        /// afterward.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// Resolves assemblies the runtime cannot find by loading them from byte arrays in the
        /// project resources, keyed by the assembly's simple name with dots turned into
        /// underscores. It is attached in the constructor before InitializeComponent, so references
        /// needed while the XAML loads can already be served from here.
        /// </summary>
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
            string dllName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name.Replace(".dll", "");

            // Resource entry names use underscores where the assembly name has dots, so "Some.Lib"
            // is looked up as "Some_Lib".
            dllName = dllName.Replace(".", "_");

            // Satellite requests such as "YoToPng.resources" become "YoToPng_resources" and get
            // null, so the runtime falls back to neutral resources. The ResourceManager lookup
            // below can raise such requests itself, and without this check they would re-enter
            // this handler.
            if (dllName.EndsWith("_resources")) return null;

            // The manager reads the Properties.Resources table of the running assembly, found from
            // this window's namespace.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(this.GetType().Namespace + ".Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());
            byte[] bytes = (byte[])rm.GetObject(dllName);

            // A name with no embedded entry gets null, so the runtime reports its own load failure.
            return bytes == null ? null : System.Reflection.Assembly.Load(bytes);
        }
        /// <summary>
        /// Counts the finished items of the current batch. It is reset to zero on each drop and
        /// only incremented in dispatcher callbacks queued by Attribute, where it feeds the
        /// percentage.
        /// </summary>
        public int num;//进度条的值
        /// <summary>
        /// Each new drop overwrites this start index, and both begin and the progress formula read
        /// it.
        /// </summary>
        public int batch_start;//本批第一个路径的序号
        /// <summary>
        /// Work item handed to Attribute through the thread pool. The event is set once the item's
        /// compression is done, and praData is the item's index into file_path.
        /// </summary>
        public class Param {
            public ManualResetEvent mrEvent;
            public int praData;
        }
        /// <summary>
        /// Per-user settings key, opened writable and created if absent. Every settings read in
        /// this class goes through it, and missing values are written back as their current
        /// defaults.
        /// </summary>
        Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\YoTuPng\Activate");
        /// <summary>
        /// Entries shown in listBox1. They are added only on the UI thread in OnFileCompressed, in
        /// the order items finish, and removed by Recover and Empty.
        /// </summary>
        public ObservableCollection<FileInf> FileList = new ObservableCollection<FileInf>();
        /// <summary>
        /// The user's temp folder. YoToPng\temp under it holds untouched copies of the sources,
        /// YoToPng\compress is recreated beside it, and YoToPng\Tool receives the tool files.
        /// </summary>
        public string temp_path = System.IO.Path.GetTempPath();
        /// <summary>
        /// The speed settings are kept as strings because they are stored in and read back from the
        /// registry as strings.
        /// </summary>
        public string png_speed = "3";
        public string jpg_speed = "70";
        /// <summary>
        /// When true, each compressed item is also converted to WebP into webp_path, and the WebP
        /// button skips its folder dialog.
        /// </summary>
        public bool webp_bool = false;
        public string webp_path = "";
        /// <summary>
        /// Raw items of the latest drop, either files or folders, read by loadong.
        /// </summary>
        public string[] _path;
        public Thread workThread;
        /// <summary>
        /// Captured on the UI thread at each drop. Attribute posts finished entries through it so
        /// that OnFileCompressed runs on the UI thread.
        /// </summary>
        public SynchronizationContext mainThreadSynContext;
        /// <summary>
        /// Every accepted source path across all drops, with no duplicates. Param.praData indexes
        /// into this list, and Recover and Empty remove entries from it.
        /// </summary>
        public List<string> file_path = new List<string>();
        Setting.Registry registry = new Setting.Registry();
        public MainWindow() {
            try {
                // This local shadows the num field and only receives the connection flags.
                int num = 0;
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);//找到正确的DLL文件
                InitializeComponent();
                // When no connection is reported, nothing below runs. The settings keep their
                // field defaults, the temp folders are not prepared, and the window opens as is.
                if (InternetGetConnectedState(out num, 0)) {
                    // A false result here shows the localized message in the else branch and ends
                    // the process.
                    if (_Activate.注册()) {
                        // Each setting is taken from the registry when present; otherwise its
                        // default is written so that later reads find it.
                        if (key1.GetValue("png_speed") != null) {
                            png_speed = (string)key1.GetValue("png_speed");
                        }
                        else {
                            key1.SetValue("png_speed", png_speed);
                        }
                        if (key1.GetValue("jpg_speed") != null) {
                            jpg_speed = (string)key1.GetValue("jpg_speed");
                        }
                        else {
                            key1.SetValue("jpg_speed", jpg_speed);
                        }

                        // webp_bool is stored through SetValue with a bool, which the registry
                        // keeps as the string "True" or "False", so it is compared as text when
                        // read back.
                        if (key1.GetValue("webp_bool") != null) {
                            if ((string)key1.GetValue("webp_bool") == "True") {
                                webp_bool = true;
                            }
                            else {
                                webp_bool = false;
                            }
                        }
                        else {
                            key1.SetValue("webp_bool", webp_bool);
                        }

                        if (key1.GetValue("webp_path") != null) {
                            webp_path = (string)key1.GetValue("webp_path");
                        }
                        else {
                            key1.SetValue("webp_path", webp_path);
                        }

                        // The YoToPng temp tree is recreated empty on every start, which clears the
                        // temp copies an earlier run left.
                        if (!Directory.Exists(temp_path + "\\YoToPng")) {
                            Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                            Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                        }
                        else {
                            Directory.Delete(temp_path + "\\YoToPng", true);
                            Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                            Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                        }
                        // File_LC.LC is called with an embedded resource name and the YoToPng\Tool
                        // folder. These calls come after the temp tree is recreated because the
                        // delete above also removes the Tool folder.
                        File_LC.LC("YoToPng.Tool.cjpeg-mod.exe", temp_path + @"\YoToPng\Tool\");//导出文件
                        File_LC.LC("YoToPng.Tool.libjpeg-62.dll", temp_path + @"\YoToPng\Tool\");
                        File_LC.LC("YoToPng.Tool.pngquant-mod.exe", temp_path + @"\YoToPng\Tool\");
                        File_LC.LC("YoToPng.Tool.cwebp.exe", temp_path + @"\YoToPng\Tool\");

                        // Delete, Recover and WebP stay disabled and faded until the first batch
                        // finishes.
                        empty.IsEnabled = false;
                        recover.IsEnabled = false;
                        webp_b.IsEnabled = false;
                        empty.Opacity = 0.3;
                        recover.Opacity = 0.3;
                        webp_b.Opacity = 0.3;

                        // When this check returns false, the title, tooltips and hint switch to
                        // English texts; otherwise the XAML's own texts stay.
                        if (!Chinese.IsChineseSimple()) {
                            mingzi.Content = "Pomelo Figure";

                            tip_b.ToolTip = "About";
                            Minimize.ToolTip = "Minimize";
                            close.ToolTip = "Close";
                            recover.ToolTip = "Recover";
                            empty.ToolTip = "Delete";
                            webp_b.ToolTip = "Export webp";
                            setting.ToolTip = "Setting";

                            tishi.Content = "Drag in JPG/PNG to start losing weight";

                            Title = "Pomelo Figure";
                        }
                    }
                    else {
                        if (Chinese.IsChineseSimple()) {
                            System.Windows.Forms.MessageBox.Show("此版本已停用，请到官网下载最新版本，谢谢。", "柚图");
                        }
                        else {
                            System.Windows.Forms.MessageBox.Show("This version has been disabled, please go to the official website to download the latest version", "Pomelo Figure");
                        }
                        // Exit ends the whole process from inside the constructor, so the window
                        // is never shown.
                        System.Environment.Exit(0);
                    }
                }
            }
            catch (Exception e) {
                // Any failure during startup, such as in the registry, folder or tool setup, shows
                // the exception message and ends the process.
                System.Windows.Forms.MessageBox.Show(e.Message);
                System.Environment.Exit(0);
            }
        }


        /// <summary>
        /// 读取注册表值
        /// </summary>
        private string GetRegistData(string name) {
            // Reads a value under HKLM SOFTWARE\YoTuPng, opening each level with write access. A
            // missing key makes OpenSubKey return null and a missing value makes GetValue return
            // null, so either one makes the chained calls throw a NullReferenceException.
            RegistryKey registry = Microsoft.Win32.Registry.LocalMachine;
            RegistryKey software = registry.OpenSubKey("SOFTWARE", true);
            RegistryKey aimdir = software.OpenSubKey("YoTuPng", true);
            RegistryKey Activationdir = aimdir.OpenSubKey("YoTuPng", true);
            string aimObj = aimdir.GetValue(name).ToString();
            return aimObj;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            LoadData();
        }

        private void LoadData() {
            // Setting ItemsSource to null first forces the ListBox to rebind even when FileList is
            // already its source.
            listBox1.ItemsSource = null;
            listBox1.ItemsSource = FileList;
        }

        private void Close_Click(object sender, RoutedEventArgs e) {
            // The window closes and the list is released first. The whole YoToPng temp tree is
            // then deleted before the process exits, including the original copies Recover needs,
            // so nothing can be recovered in a later session.
            FileList.Clear();
            listBox1.ItemsSource = null;
            this.Close();
            Directory.Delete(temp_path + "\\YoToPng", true);//删除压缩缓存数据
            System.Environment.Exit(0);
        }

        private void Minimize_Click(object sender, RoutedEventArgs e) {
            this.WindowState = WindowState.Minimized;
        }

        private void Tip_b_Click(object sender, RoutedEventArgs e) {
            tipa tv = new tipa();
            tv.Owner = this;
            tv.ShowDialog();
        }

        /// <summary>
        /// Lets the window be dragged by its custom title bar. The click position is taken relative
        /// to gridTitleBar, and DragMove only starts when that position lies inside the grid's
        /// bounds.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            Point p = e.GetPosition(this.gridTitleBar);
            if (e.LeftButton == MouseButtonState.Pressed && p.X >= 0 && p.X < this.gridTitleBar.ActualWidth && p.Y >= 0 && p.Y < this.gridTitleBar.ActualHeight)
                this.DragMove();
        }

        /// <summary>
        /// Rereads the four settings before opening the dialog so that it starts from the values
        /// last saved, which may have changed since startup.
        /// </summary>
        private void Setting_Click(object sender, RoutedEventArgs e) {
            if (key1.GetValue("png_speed") != null) {
                png_speed = (string)key1.GetValue("png_speed");
            }
            else {
                key1.SetValue("png_speed", png_speed);
            }
            if (key1.GetValue("jpg_speed") != null) {
                jpg_speed = (string)key1.GetValue("jpg_speed");
            }
            else {
                key1.SetValue("jpg_speed", jpg_speed);
            }

            if (key1.GetValue("webp_bool") != null) {
                if ((string)key1.GetValue("webp_bool") == "True") {
                    webp_bool = true;
                }
                else {
                    webp_bool = false;
                }
            }
            else {
                key1.SetValue("webp_bool", webp_bool);
            }

            if (key1.GetValue("webp_path") != null) {
                webp_path = (string)key1.GetValue("webp_path");
            }
            else {
                key1.SetValue("webp_path", webp_path);
            }

            Setting.setting sc = new Setting.setting(png_speed, jpg_speed, webp_bool, webp_path);
            sc.Owner = this;
            sc.ShowDialog();
        }

        /// <summary>
        /// Restores originals from the temp copies. With a selection, each selected entry has its
        /// copy written back over the source, its copy and compressed output deleted, and its paths
        /// removed from both lists. Without a selection, every listed entry is restored and the
        /// caches and both lists are reset.
        /// </summary>
        private void Recover_Click(object sender, RoutedEventArgs e) {
            if (listBox1.SelectedItems.Count > 0) {
                // Removing the entry at SelectedIndex also drops it from the selection, so the
                // loop ends once every selected entry is handled. Each pass reads SelectedIndex
                // afresh.
                while (listBox1.SelectedItems.Count > 0) {
                    // path_temp holds the copy made before compression, so writing it over
                    // path_Old undoes any replacement done in OnFileCompressed.
                    File.Copy(FileList[listBox1.SelectedIndex].path_temp, FileList[listBox1.SelectedIndex].path_Old, true);
                    File.Delete(FileList[listBox1.SelectedIndex].path_temp);
                    if (File.Exists(FileList[listBox1.SelectedIndex].path_New)) {
                        File.Delete(FileList[listBox1.SelectedIndex].path_New);
                    }
                    // FileList is in completion order, not in file_path's order, so file_path
                    // loses the entry's own path.
                    file_path.Remove(FileList[listBox1.SelectedIndex].path_Old);
                    FileList.RemoveAt(listBox1.SelectedIndex);
                    // The buttons follow the list: they are faded and disabled when it is empty
                    // and enabled otherwise.
                    if (FileList.Count <= 0) {
                        empty.IsEnabled = false;
                        recover.IsEnabled = false;
                        webp_b.IsEnabled = false;
                        empty.Opacity = 0.3;
                        recover.Opacity = 0.3;
                        webp_b.Opacity = 0.3;
                    }
                    else {
                        empty.IsEnabled = true;
                        recover.IsEnabled = true;
                        webp_b.IsEnabled = true;
                        empty.Opacity = 100;
                        recover.Opacity = 100;
                        webp_b.Opacity = 100;
                    }
                }
            }
            else {
                for (int i = 0; i < FileList.Count; i++) {
                    // The copies are written back before the temp folder is deleted; reversing
                    // that order would lose the originals.
                    File.Copy(FileList[i].path_temp, FileList[i].path_Old, true);
                }
                Directory.Delete(temp_path + "\\YoToPng\\temp", true);
                Directory.Delete(temp_path + "\\YoToPng\\compress", true);
                FileList.Clear();
                image.Visibility = Visibility.Visible;
                Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                empty.IsEnabled = false;
                recover.IsEnabled = false;
                webp_b.IsEnabled = false;
                empty.Opacity = 0.3;
                recover.Opacity = 0.3;
                webp_b.Opacity = 0.3;
                file_path.Clear();
            }
            // Once the list is empty, the cache folders are reset.
            if (FileList.Count == 0) {
                for (int i = 0; i < FileList.Count; i++) {
                    File.Copy(FileList[i].path_temp, FileList[i].path_Old, true);
                }
                Directory.Delete(temp_path + "\\YoToPng\\temp", true);
                Directory.Delete(temp_path + "\\YoToPng\\compress", true);
                Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                image.Visibility = Visibility.Visible;
                empty.IsEnabled = false;
                recover.IsEnabled = false;
                webp_b.IsEnabled = false;
                empty.Opacity = 0.3;
                recover.Opacity = 0.3;
                webp_b.Opacity = 0.3;
                file_path.Clear();
            }
            // Forces a collection once entries and their bitmaps have been released.
            GC.Collect();
        }

        /// <summary>
        /// Works like Recover_Click but never writes the copies back. Sources keep whatever
        /// OnFileCompressed wrote to them, and because the temp copies are deleted, those entries
        /// can no longer be recovered.
        /// </summary>
        private void Empty_Click(object sender, RoutedEventArgs e) {
            if (listBox1.SelectedItems.Count > 0) {
                while (listBox1.SelectedItems.Count > 0) {
                    File.Delete(FileList[listBox1.SelectedIndex].path_temp);
                    if (File.Exists(FileList[listBox1.SelectedIndex].path_New)) {
                        File.Delete(FileList[listBox1.SelectedIndex].path_New);
                    }
                    file_path.Remove(FileList[listBox1.SelectedIndex].path_Old);
                    FileList.RemoveAt(listBox1.SelectedIndex);
                    if (FileList.Count <= 0) {
                        empty.IsEnabled = false;
                        recover.IsEnabled = false;
                        webp_b.IsEnabled = false;
                        empty.Opacity = 0.3;
                        recover.Opacity = 0.3;
                        webp_b.Opacity = 0.3;
                    }
                    else {
                        empty.IsEnabled = true;
                        recover.IsEnabled = true;
                        webp_b.IsEnabled = true;
                        empty.Opacity = 100;
                        recover.Opacity = 100;
                        webp_b.Opacity = 100;
                    }
                }
            }
            else {
                Directory.Delete(temp_path + "\\YoToPng\\temp", true);
                Directory.Delete(temp_path + "\\YoToPng\\compress", true);
                FileList.Clear();
                image.Visibility = Visibility.Visible;
                Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                empty.IsEnabled = false;
                recover.IsEnabled = false;
                webp_b.IsEnabled = false;
                empty.Opacity = 0.3;
                recover.Opacity = 0.3;
                webp_b.Opacity = 0.3;
                file_path.Clear();
            }
            if (FileList.Count == 0) {
                Directory.Delete(temp_path + "\\YoToPng\\temp", true);
                Directory.Delete(temp_path + "\\YoToPng\\compress", true);
                Directory.CreateDirectory(temp_path + "\\YoToPng\\temp");
                Directory.CreateDirectory(temp_path + "\\YoToPng\\compress");
                image.Visibility = Visibility.Visible;
                empty.IsEnabled = false;
                recover.IsEnabled = false;
                webp_b.IsEnabled = false;
                empty.Opacity = 0.3;
                recover.Opacity = 0.3;
                webp_b.Opacity = 0.3;
                file_path.Clear();
            }
            GC.Collect();
        }




        /// <summary>
        /// Converts exactly one selected entry to WebP. The settings are reread first; when
        /// webp_bool is false the user picks a folder each time, and otherwise the stored webp_path
        /// is used. No selection, or more than one selected entry, shows a localized notice
        /// instead.
        /// </summary>
        private void Webp_b_Click(object sender, RoutedEventArgs e) {
            if (key1.GetValue("png_speed") != null) {
                png_speed = (string)key1.GetValue("png_speed");
            }
            else {
                key1.SetValue("png_speed", png_speed);
            }
            if (key1.GetValue("jpg_speed") != null) {
                jpg_speed = (string)key1.GetValue("jpg_speed");
            }
            else {
                key1.SetValue("jpg_speed", jpg_speed);
            }

            if (key1.GetValue("webp_bool") != null) {
                if ((string)key1.GetValue("webp_bool") == "True") {
                    webp_bool = true;
                }
                else {
                    webp_bool = false;
                }
            }
            else {
                key1.SetValue("webp_bool", webp_bool);
            }

            if (key1.GetValue("webp_path") != null) {
                webp_path = (string)key1.GetValue("webp_path");
            }
            else {
                key1.SetValue("webp_path", webp_path);
            }

            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

            if (!Chinese.IsChineseSimple()) {
                dialog.Description = "Please select the webp image save path";
            }
            else {
                dialog.Description = "请选择webp图片保存路径";
            }
            Compress compress = new Compress();
            if (listBox1.SelectedItems.Count > 0) {
                if (listBox1.SelectedItems.Count == 1) {
                    if (webp_bool == false) {
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                            // path_Old is the source file, which already holds the compressed
                            // bytes if OnFileCompressed replaced it.
                            compress.webp(FileList[listBox1.SelectedIndex].path_Old, dialog.SelectedPath);
                        }
                    }
                    else {
                        compress.webp(FileList[listBox1.SelectedIndex].path_Old, webp_path);
                    }

                }
                else {
                    if (!Chinese.IsChineseSimple()) {
                        MyMessageBox.ShowDialog("Only one image will do.", "tips", 0, this);
                    }
                    else {
                        MyMessageBox.ShowDialog("每次只能转换一张图片。", "提示", 0, this);
                    }
                }
            }
            else {
                if (!Chinese.IsChineseSimple()) {
                    MyMessageBox.ShowDialog("Please select the image.", "tips", 0, this);
                }
                else {
                    MyMessageBox.ShowDialog("请选择要转换的图片。", "提示", 0, this);
                }
            }
        }

        /// <summary>
        /// Called on the UI thread after each entry is added. Rebinding through null makes the
        /// ListBox pick up the new item.
        /// </summary>
        public void refresh() {
            GC.Collect();
            listBox1.ItemsSource = null;
            listBox1.ItemsSource = FileList;
        }

        //拖进程序窗口后
        private void ListBox_ItemsPanel_DragEnter(object sender, DragEventArgs e) {
            // Only file drops get the Link effect; anything else is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effects = DragDropEffects.Link;
            }
            else {
                e.Effects = DragDropEffects.None;
            }
        }

        //松开文件拖拽后
        private void ListBox_ItemsPanel_Drop(object sender, DragEventArgs e) {
            // Runs on the UI thread. loadong scans the dropped items synchronously, and a worker
            // thread is started only for the paths it newly added.
            num = 0;
            // file_path accumulates across drops, so this drop's paths are those from first on.
            int first = file_path.Count;
            _path = (string[])e.Data.GetData(DataFormats.FileDrop);
            loadong();
            // Comparing counts rather than the drop's length means a drop made only of duplicates
            // or unsupported files starts no thread.
            if (file_path.Count > first) {
                batch_start = first;
                empty.IsEnabled = false;
                recover.IsEnabled = false;
                webp_b.IsEnabled = false;
                empty.Opacity = 0.3;
                recover.Opacity = 0.3;
                webp_b.Opacity = 0.3;
                progress.Visibility = Visibility.Visible;
                image.Visibility = Visibility.Collapsed;
                loading_image.Visibility = Visibility.Visible;
                // The context is taken here, on the UI thread, because Attribute runs on pool
                // threads and needs it to post results back.
                mainThreadSynContext = SynchronizationContext.Current;
                // begin runs on a separate thread so that its waits do not block the UI.
                Thread thread = new Thread(begin);
                thread.Start();
            }
            else {
                // The English branch uses the standard message box directly, while the other
                // branch posts the custom dialog to the dispatcher.
                if (!Chinese.IsChineseSimple()) {
                    System.Windows.MessageBox.Show("The file you imported does not contain PNG or JPG.", "tips");
                }
                else {
                    Dispatcher.BeginInvoke(new ThreadStart(delegate {
                        YoToPng.MessageBox.MyMessageBox.ShowDialog("您导入的文件不包含png或者jpg", "提示", 0, this);
                    }));
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread started by the drop, so every control change goes through the
        /// dispatcher. It queues one Attribute call per path of the batch, and only re-enables the
        /// buttons after all of their events are set.
        /// </summary>
        public void begin() {
            progress.Dispatcher.BeginInvoke(new ThreadStart(delegate { progress.Visibility = Visibility.Visible; }));
            progress.Dispatcher.BeginInvoke(new ThreadStart(delegate { progress.Value = 0; }));
            List<ManualResetEvent> mrs = new List<ManualResetEvent>();
            // Only the paths of the drop that started this thread are processed; a later drop's
            // paths are left to that drop's own thread.
            for (int i = batch_start, end = file_path.Count; i < end; i++) {
                ManualResetEvent mr = new ManualResetEvent(false);
                mrs.Add(mr);
                Param data = new Param { mrEvent = mr, praData = i };
                ThreadPool.QueueUserWorkItem(new WaitCallback(Attribute), data);
                // Waits up to 100 ms for this item before queuing the next one, which spaces the
                // work items out. An item still running after that keeps going and is covered by
                // the later WaitAll.
                mr.WaitOne(100);
                // WaitAll accepts at most 64 handles, so a full list is waited on before a fresh
                // one starts. With 130 files, the lists fill to 64, 64 and then 2, and the final
                // wait covers those 2.
                if (mrs.Count == 64) {//达到64个就新建一个集合
                    WaitHandle.WaitAll(mrs.ToArray());
                    // Handles are disposed only after WaitAll returns, when every Attribute in the
                    // group has already called Set.
                    mrs.ForEach(m => m.Dispose());
                    mrs = new List<ManualResetEvent>(64);
                }
            }
            WaitHandle[] handles = mrs.ToArray();
            // The list is empty when the batch size is a multiple of 64; for example, 128 paths
            // leave it empty after two full waits, and WaitAll is then skipped.
            if (handles.Length > 0) {
                WaitHandle.WaitAll(handles);
                mrs.ForEach(m => m.Dispose());
            }
            Thread.Sleep(500);
            progress.Dispatcher.BeginInvoke(new ThreadStart(delegate { progress.Visibility = Visibility.Collapsed; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { empty.IsEnabled = true; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { recover.IsEnabled = true; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { webp_b.IsEnabled = true; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { empty.Opacity = 100; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { recover.Opacity = 100; }));
            Dispatcher.BeginInvoke(new ThreadStart(delegate { webp_b.Opacity = 100; }));
        }

        /// <summary>
        /// Runs on the UI thread through the context Post from Attribute, with state holding one
        /// entry. The entry is copied into FileList without its id. The output replaces the source
        /// only when the temp copy is larger: a 300 KB copy with a 120 KB output replaces it, while
        /// an output of 300 KB or more leaves the source untouched.
        /// </summary>
        public void OnFileCompressed(object state) {
            ObservableCollection<FileInf> temp_FileList = (ObservableCollection<FileInf>)state;
            FileList.Add(new FileInf() { image = temp_FileList[0].image, size_Old = temp_FileList[0].size_Old, name = temp_FileList[0].name, path_Old = temp_FileList[0].path_Old, path_temp = temp_FileList[0].path_temp, path_New = temp_FileList[0].path_New, size_percentage = temp_FileList[0].size_percentage, size_New = temp_FileList[0].size_New, file_Color = temp_FileList[0].file_Color });
            refresh();
            loading_image.Visibility = Visibility.Collapsed;

            if (File.Exists(temp_FileList[0].path_New)) {
                FileInfo New = new FileInfo(temp_FileList[0].path_New);
                FileInfo temp = new FileInfo(temp_FileList[0].path_temp);
                if (temp.Length > New.Length) {
                    // The source is deleted and then overwritten with the output, while path_temp
                    // keeps the original bytes for Recover.
                    File.Delete(temp_FileList[0].path_Old);
                    File.Copy(temp_FileList[0].path_New, temp_FileList[0].path_Old, true);
                }
            }
            // The summary appears when every path has its entry, whichever item finishes last.
            // For example, 10 paths and 10 entries report 10 images.
            if (FileList.Count == file_path.Count) {
                if (!Chinese.IsChineseSimple()) {
                    Dispatcher.BeginInvoke(new ThreadStart(delegate {
                        YoToPng.MessageBox.MyMessageBox.ShowDialog("Compress " + FileList.Count + " images", "Lost Weight", 0, this);
                    }));
                }
                else {
                    Dispatcher.BeginInvoke(new ThreadStart(delegate {
                        YoToPng.MessageBox.MyMessageBox.ShowDialog("共压缩" + FileList.Count + "张图片", "减肥完成", 0, this);
                    }));
                }
            }
        }

        //解析文件夹和文件
        public void loadong() {
            // Runs on the UI thread inside the drop handler and appends to file_path. Items that
            // are neither a file nor a folder, and files with other extensions, are skipped.
            for (int i = 0; i < _path.Length; i++) {
                if (File.Exists(_path[i])) {
                    // The extension comparison ignores case: ".JPG" is picked up, ".jpeg" is not.
                    if ((Path.GetExtension(_path[i]).ToLower() == ".jpg" | Path.GetExtension(_path[i]).ToLower() == ".png")) {
                        // A path that is already listed is skipped; the scan goes on with the
                        // remaining dropped items.
                        if (!file_path.Contains(_path[i])) {
                            file_path.Add(_path[i]);
                        }
                        else {
                            loading_image.Dispatcher.BeginInvoke(new ThreadStart(delegate { loading_image.Visibility = Visibility.Collapsed; }));
                            continue;
                        }
                    }
                }
                else if (Directory.Exists(_path[i])) {
                    Director(_path[i]);
                }
            }
        }

        //目录解析
        private void Director(string path) {
            //实例化
            DirectoryInfo dir = new DirectoryInfo(path);
            //获取当前目下的所有文件、目录
            FileSystemInfo[] fileArr = dir.GetFileSystemInfos();

            //循环遍历
            foreach (FileSystemInfo file in fileArr) {
                //判断是否文件夹
                if (file is DirectoryInfo) {
                    // Subfolders are walked depth-first, so a nested folder's files are added
                    // before the entries listed after that folder.
                    Director(file.FullName);
                    //递归调用自身方法
                }
                else if ((file.Extension.ToLower() == ".jpg" | file.Extension.ToLower() == ".png")) {
                    // Uses the same lowercase .jpg/.png test as loadong. A file already in
                    // file_path, even from an earlier drop, is not added again.
                    if (!file_path.Contains(file.FullName)) {
                        file_path.Add(file.FullName);
                    }
                    else {
                        // Only this file is skipped; the rest of the folder is still scanned.
                        loading_image.Dispatcher.BeginInvoke(new ThreadStart(delegate { loading_image.Visibility = Visibility.Collapsed; }));
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for one file_path index. It rereads the settings, copies
        /// the source into YoToPng\temp, decodes a preview from the copy and compresses the copy.
        /// It then signals begin, advances the progress bar and posts the finished entry to the UI
        /// thread.
        /// </summary>
        public void Attribute(Object obj) {//图片处理函数，同时加入list集合
            Param param = (Param)obj;
            int praData = param.praData;
            if (key1.GetValue("png_speed") != null) {
                png_speed = (string)key1.GetValue("png_speed");
            }
            else {
                key1.SetValue("png_speed", png_speed);
            }
            if (key1.GetValue("jpg_speed") != null) {
                jpg_speed = (string)key1.GetValue("jpg_speed");
            }
            else {
                key1.SetValue("jpg_speed", jpg_speed);
            }

            if (key1.GetValue("webp_bool") != null) {
                if ((string)key1.GetValue("webp_bool") == "True") {
                    webp_bool = true;
                }
                else {
                    webp_bool = false;
                }
            }
            else {
                key1.SetValue("webp_bool", webp_bool);
            }

            if (key1.GetValue("webp_path") != null) {
                webp_path = (string)key1.GetValue("webp_path");
            }
            else {
                key1.SetValue("webp_path", webp_path);
            }

            ObservableCollection<FileInf> temp_FileList = new ObservableCollection<FileInf>();

            // The copy gets a fresh unique name plus the extension, so it never meets the copy of
            // another entry, listed or removed; its compressed output takes the same name.
            string temp_name = Guid.NewGuid().ToString("N") + Path.GetExtension(file_path[praData]);
            // The copy is made before compression, so the untouched original survives for Recover
            // even after OnFileCompressed overwrites the source.
            File.Copy(file_path[praData], temp_path + "\\YoToPng\\temp\\" + temp_name);

            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // OnLoad decodes all pixels during EndInit, so the stream can be disposed right after
            // and no file stays open. Freeze lets the bitmap be used on the UI thread that later
            // shows it.
            img.CacheOption = BitmapCacheOption.OnLoad;
            using (Stream ms = new MemoryStream(File.ReadAllBytes(temp_path + "\\YoToPng\\temp\\" + temp_name)))
            {
                img.StreamSource = ms;
                img.EndInit();
                img.Freeze();
            }

            Compress compress = new Compress();
            // Only the first element of CompressFile's result is used, for the output path, sizes
            // and color.
            List<FileInf> temp = compress.CompressFile(temp_path + "\\YoToPng\\temp\\" + temp_name);
            temp_FileList.Add(new FileInf() {
                id = praData,
                image = img,
                size_Old = file_size(file_path[praData]),
                name = new FileInfo(file_path[praData]).Name,
                path_Old = file_path[praData],
                path_temp = temp_path + "\\YoToPng\\temp\\" + temp_name,
                path_New = temp[0].path_New,
                size_percentage = temp[0].size_percentage,
                size_New = temp[0].size_New,
                file_Color = temp[0].file_Color
            });

            if (webp_bool) {
                // The WebP conversion runs on the UI thread from the source path. It is queued
                // before this item's entry is posted.
                Dispatcher.BeginInvoke(new ThreadStart(delegate {
                    compress.webp(file_path[praData], webp_path);
                }));
            }
            // Set comes before the result is posted, so begin may finish waiting while entries are
            // still queued for the UI thread.
            param.mrEvent.Set();
            // Percent of this batch's paths. For example, 3 of 12 done gives 25.
            progress.Dispatcher.BeginInvoke(new ThreadStart(delegate { num++; progress.Value = num * 100 / (file_path.Count - batch_start); }));//进度条
            // The entry travels as a one-item collection that OnFileCompressed unpacks.
            mainThreadSynContext.Post(new SendOrPostCallback(OnFileCompressed), temp_FileList);
        }

        /// <summary>
        /// Formats a file size for display: over 1024 KB as MB, over 1024 bytes as KB, both rounded
        /// to two decimals, and otherwise as bytes with a localized unit. For example, 1,572,864
        /// bytes is 1536 KB, which gives "1.5 MB"; 2,560 bytes gives "2.5 KB"; and exactly 1,024
        /// bytes gives "1024 byte" in English.
        /// </summary>
        private string file_size(string img_path) {
            // One of the branches below always replaces this initial text.
            string size = "0.0 B";
            if (((float)new FileInfo(img_path).Length / 1024) > 1024) {
                size = Convert.ToString(Math.Round((float)new FileInfo(img_path).Length / 1024 / 1024, 2)) + " MB";
            }
            else if (new FileInfo(img_path).Length > 1024) {
                size = Convert.ToString(Math.Round((float)new FileInfo(img_path).Length / 1024, 2)) + " KB";
            }
            else {
                if (!Chinese.IsChineseSimple()) {
                    size = Convert.ToString(new FileInfo(img_path).Length) + " byte";
                }
                else {
                    size = Convert.ToString(new FileInfo(img_path).Length) + " 字节";
                }
            }
            return size;
        }
    }
}
