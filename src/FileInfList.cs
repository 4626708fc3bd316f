/*
 * Turns a mix of file and folder paths into display entries. loadong keeps files ending in .jpg or
 * .png, walks folders recursively with the same test, and skips any path already collected. It
 * then calls Attribute, which builds one FileInf per kept path with its name, original path and
 * size text. Attribute then posts the whole collection to the MainWindow instance this object
 * creates, through that window's mainThreadSynContext.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace YoToPng
{
    public class FileInfList
    {
        string[] _path;
        public List<string> file_path = new List<string>();
        public ObservableCollection<FileInf> FileList = new ObservableCollection<FileInf>();
        /// <summary>
        /// Every FileInfList constructs its own MainWindow, and the finished list is delivered
        /// through that instance's context and OnFileCompressed handler.
        /// </summary>
        MainWindow main = new MainWindow();
        public FileInfList(string[] path)
        {
            _path = path;
        }
        /// <summary>
        /// Keeps the order of the input. Duplicates are found by exact string comparison, so the
        /// same file written two different ways is kept twice, and a path that is neither a file
        /// nor a folder is skipped.
        /// </summary>
        public void loadong()
        {
            for (int i = 0; i < _path.Length; i++)
            {
                if (File.Exists(_path[i]))
                {
                    // The extension test ignores case, and the duplicate check guards both kinds.
                    if ((Path.GetExtension(_path[i]).ToLower() == ".jpg"
                        | Path.GetExtension(_path[i]).ToLower() == ".png") && file_path.Contains(_path[i]) ==false)
                    {
                        file_path.Add(_path[i]);
                    }
                }
                else if (Directory.Exists(_path[i]))
                {
                    Director(_path[i]);
                }
            }
            Attribute();
        }
        /// <summary>
        /// Walks subfolders recursively, with the same extension test.
        /// </summary>
        void Director(string path)
        {
            DirectoryInfo d = new DirectoryInfo(path);

            foreach (var fsi in d.GetFileSystemInfos())
            {
                if (fsi is DirectoryInfo)
                {
                    Director(fsi.FullName);
                }
                else
                {
                    if ((fsi.Extension.ToLower() == ".jpg" | fsi.Extension.ToLower() == ".png") && file_path.Contains(fsi.FullName) == false)
                    {
                        file_path.Add(fsi.FullName);
                    }
                }
            }
        }
        /// <summary>
        /// Appends to FileList on each call and does not clear it, so calling it twice lists every
        /// file twice.
        /// </summary>
        public void Attribute()
        {
            for (int i=0; i < file_path.Count;i++)
            {
                FileList.Add(new FileInf
                {
                    size_Old = file_size(file_path[i]),
                    name = new FileInfo(file_path[i]).Name,
                    path_Old = file_path[i]
                });
               
            }
            main.mainThreadSynContext.Post(main.OnFileCompressed, FileList);
        }
    /// <summary>
    /// Uses the same thresholds as CompressFile, but the byte unit is always the Chinese one.
    /// Because the KB test is strictly greater than 1024, exactly 1024 bytes shows "1024 字节", and
    /// 2048 bytes shows "2 KB".
    /// </summary>
    private  string file_size(string img_path)
        {
            string size = "0.0 B";
            if (new FileInfo(img_path).Length / 1024f > 1024f)
            {
                size = Convert.ToString(Math.Round((new FileInfo(img_path).Length / 1024f / 1024f), 2)) + " MB";
            }
            else if (new FileInfo(img_path).Length > 1024f)
            {
                size = Convert.ToString(Math.Round((new FileInfo(img_path).Length / 1024f), 2)) + " KB";
            }
            else
            {
                size = Convert.ToString(new FileInfo(img_path).Length) + " 字节";
            }
            return size;
        }
    }
}
