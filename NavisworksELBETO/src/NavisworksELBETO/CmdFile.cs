/*
 * Runs the plugin's commands against the active Navisworks document through one shared static
 * object, ExportSetData_Common.exportSetData. CreateTree puts the document's title and file path
 * into it, parses the model JSON whose path it already holds, and shows the resulting element tree
 * in a modal dialog. LzExportData fills the same fields, writes the data, converts the model to
 * JSON, then opens the export settings dialog and exports only when the user confirms. ReadFile
 * loads project names and coordinates from a '#'-separated configuration file and from an
 * all_data.txt beside it.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

using System.Runtime.CompilerServices;
using PvLogiciels.dotNetProtector;

using Autodesk.Navisworks.Api;
using Newtonsoft.Json;
using RevitNavisworks;

using NaviGlobal = RevitNavisworks.NavisworksApplication;

namespace NavisworksELBETO
{
    class CmdFile
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateTree()
        {
            Document d = Autodesk.Navisworks.Api.Application.ActiveDocument;
            GetDocumentInfo(d, ref ExportSetData_Common.exportSetData);
            List<ModelItemData> modelItemDataCachelist = new List<ModelItemData>();
            Dictionary<string, string> dicProperty = null;
            List<LzProperty> listPropery = null;

            // 解析 NWD JSON
            ExportSetData exportSetData = ExportSetData_Common.exportSetData;
            // strNWDJSONPath is not set by GetDocumentInfo, so it must already be filled in
            // exportSetData before CreateTree runs.
            NaviGlobal.ParseNWD(exportSetData.strNWDJSONPath, d, ref modelItemDataCachelist, ref dicProperty, ref listPropery);

            // 转换为对象树
            ElementsTree elementsTree = NaviGlobal.ConverTo_TransData(modelItemDataCachelist, dicProperty, listPropery, "");

            // 展示对象树
            TreeForm treeForm = new TreeForm(elementsTree);
            treeForm.ShowDialog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LzExportData()
        {
            // DateTime ticks are 100 ns units, so the console shows the milliseconds spent in
            // GetDocumentInfo and OutputData.
            long start = DateTime.Now.Ticks;

            Document d = Autodesk.Navisworks.Api.Application.ActiveDocument;
            bool res = GetDocumentInfo(d, ref ExportSetData_Common.exportSetData);

            // GetDocumentInfo always returns true as written, so this early exit never happens.
            if (res == false) return;
            // 导出填入的数据
            ExportSetData exportSetData = ExportSetData_Common.exportSetData;
            exportSetData.OutputData(d);

            long end = DateTime.Now.Ticks;
            TimeSpan ts = new TimeSpan(end - start); //计算程序执行时间
            Console.WriteLine(ts.TotalMilliseconds);

            // Both paths come from the Properties.Task.Default application settings, and the JSON
            // goes to strOutputPath.
            bool bIsWriteSuccess = ModelJSONConvert.GetModelJSON(NavisworksELBETO.Properties.Task.Default.strAssetPath, NavisworksELBETO.Properties.Task.Default.strModeTransPath, d, exportSetData.strOutputPath);

            // 导出设置界面
            ExportSetForm exportSetForm = new ExportSetForm(exportSetData);
            // Closing the dialog without OK ends the command after OutputData and GetModelJSON
            // have already run.
            bool result = (exportSetForm.ShowDialog() == DialogResult.OK);
            if (!result) return; // 未点击保存
            else
            {

                // 导出数据
                ExportFun exportFun = new ExportFun(exportSetData);
                exportFun.MyDoExport(d);
            }
        }

        // 获取界面配置信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetDocumentInfo(Document doc, ref ExportSetData exportSetData)
        {
            // Only the title and file name are copied; every other field keeps the value it
            // already had, since the object is shared between calls.
            exportSetData.strNWCName = doc.Title;
            exportSetData.strNWDPath = doc.FileName;

            return true;
        }

        // 读取配置文件，获取项目名称等数据配置信息
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReadFile(ref ExportSetData exportSetData)
        {
            string strForgeData = exportSetData.strForgeData;

            // Tokens are read by fixed position, so the file must yield at least 12 tokens,
            // otherwise indexing throws ArgumentOutOfRangeException.
            List<string> vStrData = GetStrReadFile(strForgeData);
            exportSetData.strModelPath = vStrData[11];
            exportSetData.strProjectName = vStrData[3];
            exportSetData.strUnitProjectName = vStrData[4];
            exportSetData.strUnitSingleName = vStrData[5];
            exportSetData.strModelBaseCoorX = vStrData[6];
            exportSetData.strModelBaseCoorY = vStrData[7];
            exportSetData.strProjectBaseCoorX = vStrData[8];
            exportSetData.strProjectBaseCoorY = vStrData[9];


            // 读取反占用前、后项目坐标 (all_data.txt beside the project's configuration file)
            string path_LZ = Path.Combine(Path.GetDirectoryName(strForgeData), "all_data.txt");
            List<string> vStrData_LZ = GetStrReadFile(path_LZ);
            foreach (string strData in vStrData_LZ)
            {
                // Each token is expected as "r,key,value"; a token starting with "r" but having
                // fewer than three fields throws IndexOutOfRangeException, and a key seen twice
                // keeps its last value.
                if (strData.Split(',')[0] == "r" && strData.Split(',')[1] == "BIM后期坐标X")
                {
                    exportSetData.strChangeAfterCoorX = strData.Split(',')[2];
                }
                else if (strData.Split(',')[0] == "r" && strData.Split(',')[1] == "BIM后期坐标Y")
                {
                    exportSetData.strChangeAfterCoorY = strData.Split(',')[2];
                }
                else if (strData.Split(',')[0] == "r" && strData.Split(',')[1] == "BIM原先坐标X")
                {
                    exportSetData.strChangeBeforeCoorX = strData.Split(',')[2];
                }
                else if (strData.Split(',')[0] == "r" && strData.Split(',')[1] == "BIM原先坐标Y")
                {
                    exportSetData.strChangeBeforeCoorY = strData.Split(',')[2];
                }
                else if (strData.Split(',')[0] == "r" && strData.Split(',')[1] == "模型、表格主子系关系数据路径")
                {
                    exportSetData.strMainSubModelAndFormDataPath = strData.Split(',')[2];
                }
            }
            
        }

        // 读取配置数据项
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<string> GetStrReadFile(string strDataFile)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework, so the file must
            // use that encoding for the Chinese keys to match.
            StreamReader sr = new StreamReader(strDataFile, Encoding.Default);
            string strLine;
            string[] arrayData;
            List<string> vStrData = new List<string>();
            while ((strLine = sr.ReadLine()) != null)
            {
                // Each line is split on '#' and only pieces of two or more characters become
                // tokens, so "a#bc##d" yields just "bc".
                arrayData = strLine.Split('#');
                foreach (string s in arrayData)
                {
                    if (s != "" && s.Length > 1)
                    {
                        vStrData.Add(s);
                    }
                }  // 填充数组
            }
            sr.Close();
            return vStrData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CmdFile()
        {
        }
    }
}
