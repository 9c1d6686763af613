/*
 * Revit external command that logs before and after compressing one fixed path into another. It
 * then puts a new FloorPsgJqForm as the content of an 800 by 600 WPF window and shows that window.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	public class CommandTest : RevitCommandBase
	{

		public override Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
            LZLogger.DebugLog("test zip", null);
             FileUtilsLib.CompressFile("d:/test/ggg", "d:/test/gggggg");
            LZLogger.DebugLog("test zip3", null);

            FloorPsgJqForm dlg1 = new FloorPsgJqForm();

            System.Windows.Window window = new System.Windows.Window { Width = 800, Height = 600 };
            window.Content = dlg1;
            // Show does not block, so Execute reports success while the window stays open.
            window.Show();

			return Result.Succeeded;

		}
	}
}
