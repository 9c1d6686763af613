using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    public static class TitleFittingHelper
    {
        /// <summary>
        /// The fitting window: a grid whose third column holds each row's GroupComboBox.
        /// </summary>
        public class FittingForm : Form
        {
            public DataGridView dataGridView1 = new DataGridView { Dock = DockStyle.Fill };

            public FittingForm()
            {
                Controls.Add(dataGridView1);
            }
        }
    }

    /// <summary>
    /// The family a GroupComboBoxItem stands for.
    /// </summary>
    public class FittingFamily
    {
        public Family Family { get; private set; }

        public FittingFamily(Family family)
        {
            Family = family;
        }
    }
}
