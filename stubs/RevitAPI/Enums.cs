// Stand-in for the Revit API: the enumerations the library names. BuiltInCategory members carry
// Revit's own integer values, since the library casts them.
namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_GenericAnnotation = -2000150,
        OST_Grids = -2000220,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_Sheets = -2003100,
        OST_TextNotes = -2000300,
        OST_RoomTags = -2000480,
        OST_Walls = -2000011,
        OST_GenericModel = -2000151,
        OST_Floors = -2000032,
        OST_Windows = -2000014,
        OST_PipeCurves = -2008044,
        OST_Doors = -2000023,
        OST_DuctCurves = -2008000,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        DIM_STYLE_TYPE = -1006111,
    }
}
