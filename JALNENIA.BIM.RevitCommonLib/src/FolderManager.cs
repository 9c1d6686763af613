/*
 * Scans a family library folder for .rfa files and keeps a text cache of the results in a
 * ControlMemory folder beside the executing assembly. FillPath(true) reuses that cache when its
 * root line names an existing folder and its count line equals TotalRfaCount; otherwise it rescans
 * every nested folder and rewrites the cache. FillPath(false) builds the in-memory Folders tree
 * one level deep and resets TotalRfaCount. GetCurrentRfaCount reads the same cache later, so the
 * layout written here and read there must stay in step.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#endregion

namespace JALNENIA.BIM.RevitCommonLib
{
    public class FolderManager
    {
        #region 属性字段

        /// <summary>
        /// Filled only by FillPath(false); it stays null until then and is replaced, not appended
        /// to, on each such call.
        /// </summary>
        public List<RfaFolder> Folders;

        public string RootPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Set only by the uncached scan, so a manager that has not run FillPath(false) still holds
        /// 0 here, and FillPath(true) then reuses only a cache whose count line is 0.
        /// </summary>
        public int TotalRfaCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        #endregion

        #region 构造函数

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FolderManager(string rootPath)
        {
            RootPath = rootPath;
        }

        #endregion

        #region 功能函数

        /// <summary>
        /// 以Test.txt存储族文件库采集的文件及文件数量，当isCached为真时，需重新更新Test.txt的的文件及文件数量
        /// </summary>
        /// <param name="isCached"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillPath(bool isCached)
        {
            // The allocated flag is set to false before any work and to true at the end of the
            // method.
            CallingExcelRibbon.SetHadAllocated(false);
            if (isCached)
            {
                string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                  "\\ControlMemory";

                if (!Directory.Exists(location)) Directory.CreateDirectory(location);

                // Cache layout: the first line is the root path, the second the count of .rfa
                // paths, then one .rfa path per line.
                string mark = Path.Combine(location, "Test.txt");

                if (File.Exists(mark))
                {
                    StreamReader sr = new StreamReader(mark);

                    string filePath = sr.ReadLine();

                    if (Directory.Exists(filePath))
                    {
                        // A count line that is no number (an older cache) makes the cache stale
                        // instead of throwing with the file still open.
                        if (double.TryParse(sr.ReadLine(), out double totalRfaCount) && totalRfaCount == TotalRfaCount)
                        {
                            sr.Close();
                            return;
                        }
                    }

                    sr.Close();
                }

                // Copied to a local because the recursive scan takes its folder by ref, and a
                // property cannot be passed by ref.
                string rootPath = RootPath;

                // The folders are scanned before the cache is opened, so a failing scan leaves the
                // old cache whole and no file open.
                StringWriter paths = new StringWriter();
                FillPath(ref rootPath, paths);

                StreamWriter sw = new StreamWriter(mark, false);

                sw.WriteLine(RootPath);
                // The count line is the number of non-empty lines the scan wrote, for example 3
                // when three .rfa paths were found; GetCurrentRfaCount stops reading once its
                // total reaches that number.
                sw.WriteLine(paths.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length);
                sw.Write(paths);

                sw.Close();
            }
            else
            {
                FillPath();
            }

            CallingExcelRibbon.SetHadAllocated(true);
        }

        /// <summary>
        /// Looks only at files directly inside folder, not in subfolders, and matches each key as a
        /// case-sensitive substring of the full file path, so a key that appears in the folder's
        /// own path matches every file there. An empty key set gives false, and a missing folder
        /// makes Directory.GetFiles throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasFileAbout(HashSet<string> keys, string folder)
        {
            string[] files = Directory.GetFiles(folder);

            foreach (string file in files)
            {
                if (keys.Any(key => file.Contains(key)))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one RfaFolder with its .rfa files for each direct subfolder of RootPath.
        /// Grandchild folders are recorded as Children by name and path only, with no files, and
        /// nothing deeper is visited; files lying directly in RootPath are not listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPath()
        {
            string[] folders = Directory.GetDirectories(RootPath);

            Folders = new List<RfaFolder>();
            TotalRfaCount = 0;

            foreach (string folder in folders)
            {
                RfaFolder rf = new RfaFolder
                {
                    Path = folder,
                    Name = Path.GetFileName(folder)
                };

                Folders.Add(rf);

                string[] files = Directory.GetFiles(folder);

                List<RfaInfo> infos = new List<RfaInfo>();

                foreach (string file in files)
                {
                    // This is a substring test, so any path with .rfa anywhere in it counts, such
                    // as a name ending in .rfa.bak.
                    if (file.Contains(".rfa"))
                    {
                        infos.Add(new RfaInfo { Path = file, Name = Path.GetFileName(file) });
                        TotalRfaCount++;
                    }
                }

                rf.Rfas = infos.ToArray();

                string[] childfolders = Directory.GetDirectories(folder);

                foreach (string childfolder in childfolders)
                {
                    RfaFolder _childFolder = new RfaFolder
                    {
                        Path = childfolder,
                        Name = Path.GetFileName(childfolder)
                    };

                    rf.Children.Add(_childFolder);
                }
            }

            Folders.Sort((r1, r2) => r1.Name.CompareTo(r2.Name));
        }

        /// <summary>
        /// Depth-first walk that writes one line for each .rfa file at any depth below father. A
        /// folder whose name without extension is Legacy, Metric Library, Profiles or Templates is
        /// skipped together with everything beneath it, and files lying directly in the starting
        /// folder are not written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillPath(ref string father, TextWriter sw)
        {
            string[] childFolders = Directory.GetDirectories(father);

            foreach (string childFolder in childFolders)
            {
                if (Path.GetFileNameWithoutExtension(childFolder).Equals("Legacy") ||
                    Path.GetFileNameWithoutExtension(childFolder).Equals("Metric Library") ||
                    Path.GetFileNameWithoutExtension(childFolder).Equals("Profiles") ||
                    Path.GetFileNameWithoutExtension(childFolder).Equals("Templates"))
                    continue;

                string[] files = Directory.GetFiles(childFolder);

                foreach (string file in files)
                {
                    if (file.Contains(".rfa"))
                    {
                        sw.WriteLine(file);

                    }
                }
                // The foreach variable is read-only and cannot be passed by ref, hence the copy.
                string child = childFolder;
                FillPath(ref child, sw);
            }
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// 从Test.txt中统计族文件数量，mode为NeglectCase或NeglectAll时只统计folders中的族文件
        /// </summary>  
        /// <param name="keys"></param>
        /// <param name="folders"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetCurrentRfaCount(HashSet<string> keys, HashSet<RfaFolder> folders, SearchMode mode)
        {
            // Returns 0 when the cache folder or file is missing, when the root line is not an
            // existing folder, or when anything throws, including a count line that is not an
            // integer. In NeglectCase and NeglectAll modes a line counts only if its direct parent
            // folder equals the Path of one of folders as an exact, case-sensitive string; other
            // modes count every line.
            StreamReader sr = null;
            try
            {
                int total = 0;

                string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                                  "\\ControlMemory";

                if (!Directory.Exists(location)) return total;

                string mark = Path.Combine(location, "Test.txt");

                if (!File.Exists(mark)) return total;

                sr = new StreamReader(mark);

                string filePath = sr.ReadLine();

                if (Directory.Exists(filePath))
                {
                    int totalRfaCount = Convert.ToInt32(sr.ReadLine());

                    string line = sr.ReadLine();

                    while (line != null)
                    {
                        if (mode == SearchMode.NeglectCase || mode == SearchMode.NeglectAll)
                        {
                            string parentFolder = Path.GetDirectoryName(line);
                            if (folders.Any(f => f.Path.Equals(parentFolder)))
                            {
                                total++;
                            }
                        }
                        else
                        {
                            total++;
                        }
                        // Reading stops at the stored count, for example after 5 lines when the
                        // count line says 5, so any later lines are ignored; in the filtered modes
                        // the total can stay below the count, and then reading runs to the end of
                        // the file.
                        if (total == totalRfaCount) break;

                        line = sr.ReadLine();
                    }
                }
                sr.Close();

                return total;
            }
            catch (Exception)
            {
                sr?.Close();
                return 0;
            }
        }

        #endregion

    }
}
