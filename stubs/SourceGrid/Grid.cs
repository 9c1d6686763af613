// Stand-in for the SourceGrid grid control, which can't be had here: a plain control holding the
// settings the plug-in's form gives it.
using System.Windows.Forms;

namespace SourceGrid
{
    public enum CellOptimizeMode { Default, ForRows, ForColumns, DisableBorders }
    public enum GridSelectionMode { Cell, Row, Column }

    public class Grid : UserControl
    {
        public bool EnableSort { get; set; }
        public CellOptimizeMode OptimizeMode { get; set; }
        public GridSelectionMode SelectionMode { get; set; }
        public string ToolTipText { get; set; }
    }
}
