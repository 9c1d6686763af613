/*
 * Revit external command whose Execute does nothing and returns Succeeded; building an instance
 * computes a ControlMemory folder path beside the executing assembly's directory and reads
 * FamilyPath through LzConfigInitStartup.GetValue with section LZBAPI.
 */
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using log4net;
using View = Autodesk.Revit.DB.View;
using System.Runtime.CompilerServices;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// With manual transaction mode Revit opens no transaction for this command, so any model
    /// change must open its own.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CommandUserFamilyPathSet : RevitCommandBase
    {
        private bool m_flag;
        //获得族文件库
        public string ConMemPath =
            Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) +
            "\\ControlMemory";
        
        public string FamilyPath = LzConfigInitStartup.GetValue("LZBAPI", "FamilyPath");

        public bool Flag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.m_flag = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            return Result.Succeeded;
        }
    }
}
