using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// Base of the library's external commands: Revit calls Execute when the command runs.
    /// </summary>
    public abstract class RevitCommandBase : IExternalCommand
    {
        public abstract Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }
}
