using System.Collections.Generic;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// A folder of the family library: its .rfa files and its sub folders.
    /// </summary>
    public class RfaFolder
    {
        public string Path;

        public string Name;

        public RfaInfo[] Rfas = new RfaInfo[0];

        public List<RfaFolder> Children = new List<RfaFolder>();
    }

    public class RfaInfo
    {
        public string Path;

        public string Name;
    }

    /// <summary>
    /// Tells whether the family library has been read (FolderManager sets it around a scan).
    /// </summary>
    public static class CallingExcelRibbon
    {
        private static bool HadAllocated { get; set; }

        public static void SetHadAllocated(bool hadAllocated)
        {
            HadAllocated = hadAllocated;
        }
    }
}
