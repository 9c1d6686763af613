using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// Handed in by the library's caller: it judges the elements a pick may take, and Update
    /// refreshes the caller's UI after a pick.
    /// </summary>
    public abstract class ControlValidator
    {
        public abstract void Update();

        public abstract bool Validate(Element element);
    }
}
