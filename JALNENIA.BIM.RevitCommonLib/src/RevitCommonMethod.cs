using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using JALNENIA.BIM.RevitCommonLib;

using System.Runtime.CompilerServices;

using Application = Autodesk.Revit.ApplicationServices.Application;

// ReSharper disable CheckNamespace
namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// Revit常用方法类
    /// </summary>
    public static class RevitCommonMethod
    {
        #region 常量

        /// <summary>
        /// 一米等于X毫米
        /// </summary>
        public const int MMTOM = 1000;

        /// <summary>
        /// 一度等于X弧度
        /// </summary>
        public const double ANGLETORADIAN = 0.017453292519943295;

        /// <summary>
        /// 1英尺（英美）等于X毫米
        /// </summary>
        public const double INCHRATIORMM = 304.8;

        /// <summary>
        /// 坐标精度
        /// </summary>
        public const int ACCURACYPLACE = 5;

        /// <summary>
        /// 长度精度
        /// </summary>
        public const double LENGTH_PRECISION = 0.375;

        #endregion
    }
}
