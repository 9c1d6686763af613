/*
 * Declares plain enumerations and one value struct, none with behavior. Every enum member has an
 * explicit integer value, so casting an int to one of these types picks the member by that number
 * rather than by its position in the list.
 */
namespace JALNENIA.BIM.RevitCommonLib
{
    public enum DichotomyResult
    {
        LeftEmpty = 0,
        RightEmpty = 1,
        BothEmpty = 2,
        BothNoEmpty = 3,
    }

    public enum ElementInfo
    {
        CategoryName = 0,
        FamilySymbolName = 1,
        FamilyName = 2,
    }

    /// <summary>
    /// As a struct it is copied on assignment and when passed by value. A default instance has X
    /// and Y at zero and MarkElement null.
    /// </summary>
    public struct MarkRequireStruct
    {
        public double X;
        public double Y;
        public Autodesk.Revit.DB.Element MarkElement;
    }

    public enum RibbonItemType
    {
        TextBox = 0,
        ComboBox = 1,
        ComboBoxMember = 2,
        PushButton = 3,
        SwitchPushButton = 4,
        PulldownButton = 5,
        SplitButton = 6,
        ToggleButton = 7,
        Stack = 8,
        RadioButtonGroup = 9,
        Separator = 10,
        SlidOut = 11,
        /// <summary>
        /// None is 12, not zero, so a default-initialized RibbonItemType is TextBox.
        /// </summary>
        None = 12,
    }

    public enum SearchMode
    {
        Folder = 0,
        File = 1,
        DataBase = 2,
        NeglectCase = 3,
        NeglectAll = 4,
    }

    public enum SpecialReferenceType
    {
        Left = 0,
        CenterLR = 1,
        Right = 2,
        Front = 3,
        CenterFB = 4,
        Back = 5,
        Bottom = 6,
        CenterElevation = 7,
        Top = 8,
    }

    public enum ValidationFormat
    {
        Integer = 0,
        PositiveInteger = 1,
        NonNegativeInteger = 2,
        Floating = 3,
        PositiveFloating = 4,
        NonNegativeFloating = 5,
        Email = 6,
    }
}
