/*
 * Widens or narrows a combo box's drop-down list to fit its longest entry each time the list
 * opens. It measures each row of a DataTable data source with the control's font. Any other kind
 * of data source leaves the width as it was.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace JALNENIA.BIM.RevitCommonLib
{
    public class AutoSizeComboBox : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            // Resizing runs before the base call so the list opens at its new width.
            AdjustComboBoxDropDownListWidth();
            base.OnDropDown(e);
        }
        private void AdjustComboBoxDropDownListWidth()
        {
            var dataSource = this.DataSource as DataTable;
            if (dataSource == null)
            {
                return;
            }
            else
            {
                int maxWidth = 0;
                foreach (DataRow l in dataSource.Rows)
                {
                    int itemWidth = TextRenderer.MeasureText(GetDisplayString(l, this.DisplayMember), this.Font).Width;
                    maxWidth = itemWidth > maxWidth ? itemWidth : maxWidth;
                }
                // An empty table gives 0 and keeps the previous width.
                if (maxWidth > 0)
                {
                    this.DropDownWidth = maxWidth;
                }
            }
        }

        private string GetDisplayString(object item, string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
              return null;
            }
            var row = item as DataRow;
            if (row != null)
            {
                // Here DisplayMember names a column; for example, DisplayMember "Name" reads
                // row["Name"].
                return row[propertyName].ToString();
            }
            return item.GetType().GetProperty(propertyName).GetValue(item, null).ToString();
        }
    }
}
