using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// The layout MemoryControl reads and writes:
    /// &lt;config&gt;&lt;Form Name=".."&gt;&lt;Row&gt;&lt;Cell Index="0" Value=".."/&gt;..&lt;/Row&gt;..&lt;/Form&gt;&lt;/config&gt;,
    /// one Row per grid row with the remembered columns' cells.
    /// </summary>
    public static class MemoryControlExtensions
    {
        /// <summary>
        /// Writes a new memory file holding an empty entry for the form, and returns it.
        /// </summary>
        public static XmlDocument SaveConfig(this Form form, string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml("<config></config>");
            XmlElement formNode = doc.CreateElement("Form");
            formNode.SetAttribute("Name", form.Name);
            doc.DocumentElement.AppendChild(formNode);
            // GetFullPath comes first, so a bare file name still yields a directory (the current
            // one) to create. CreateDirectory does nothing when the directory exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            // Overwrites any file already at filePath.
            doc.Save(filePath);
            return doc;
        }

        public static void SaveControlState(this DataGridView dgv, XmlDocument doc)
        {
            // Takes the first Form node whatever its Name, and saves every column.
            dgv.SaveControlState(doc.SelectSingleNode("/config/Form"), AllColumns(dgv));
        }

        public static void SaveControlState(this DataGridView dgv, XmlNode formNode, int indexKey, int indexValue)
        {
            dgv.SaveControlState(formNode, new List<int> { indexKey }, new List<int> { indexValue });
        }

        public static void SaveControlState(this DataGridView dgv, XmlNode formNode, List<int> indexKeys, List<int> indexValues)
        {
            // A column in both lists is written once: keys [0] and values [0, 2] give cells 0 and
            // 2.
            dgv.SaveControlState(formNode, indexKeys.Concat(indexValues).Distinct().ToList());
        }

        public static void SaveControlState(this DataGridView dgv, XmlNode formNode, List<int> indexs)
        {
            foreach (XmlNode old in formNode.SelectNodes("Row"))
            {
                formNode.RemoveChild(old);
            }
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // The placeholder row for new entries is skipped, so the file holds data rows
                // only.
                if (row.IsNewRow)
                {
                    continue;
                }
                XmlElement rowNode = formNode.OwnerDocument.CreateElement("Row");
                foreach (int index in indexs)
                {
                    XmlElement cellNode = formNode.OwnerDocument.CreateElement("Cell");
                    cellNode.SetAttribute("Index", index.ToString());
                    // A null cell value is stored as an empty string, and every value comes back
                    // as text.
                    cellNode.SetAttribute("Value", Convert.ToString(row.Cells[index].Value));
                    rowNode.AppendChild(cellNode);
                }
                formNode.AppendChild(rowNode);
            }
        }

        public static void LoadControlState(this DataGridView dgv, XmlNode formNode)
        {
            dgv.LoadControlState(formNode, AllColumns(dgv));
        }

        public static void LoadControlState(this DataGridView dgv, XmlNode formNode, int indexKey, int indexValue)
        {
            dgv.LoadControlState(formNode, new List<int> { indexKey }, new List<int> { indexValue });
        }

        /// <summary>
        /// Each remembered row gives its values to the grid row whose key cells hold the same text.
        /// </summary>
        public static void LoadControlState(this DataGridView dgv, XmlNode formNode, List<int> indexKeys, List<int> indexValues)
        {
            foreach (XmlNode rowNode in formNode.SelectNodes("Row"))
            {
                Dictionary<int, string> saved = ReadRow(rowNode);
                // Each key column must be in the saved row with the same text. With no keys, the
                // first data row matches every saved row. Only the first matching grid row is
                // updated.
                DataGridViewRow row = dgv.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => !r.IsNewRow
                    && indexKeys.All(k => saved.ContainsKey(k) && saved[k] == Convert.ToString(r.Cells[k].Value)));
                if (row == null)
                {
                    continue;
                }
                // Columns absent from the saved row keep their current value.
                foreach (int index in indexValues.Where(saved.ContainsKey))
                {
                    row.Cells[index].Value = saved[index];
                }
            }
        }

        /// <summary>
        /// Remembered rows are given back by position; the grid gets rows added when it has fewer.
        /// </summary>
        public static void LoadControlState(this DataGridView dgv, XmlNode formNode, List<int> indexs)
        {
            int position = 0;
            foreach (XmlNode rowNode in formNode.SelectNodes("Row"))
            {
                // The new-entry placeholder is not counted. With two data rows plus the
                // placeholder, the third saved row triggers Add.
                if (position >= dgv.Rows.Count - (dgv.AllowUserToAddRows ? 1 : 0))
                {
                    // Add puts the row before the placeholder, so it lands at index position.
                    dgv.Rows.Add();
                }
                Dictionary<int, string> saved = ReadRow(rowNode);
                foreach (int index in indexs.Where(saved.ContainsKey))
                {
                    dgv.Rows[position].Cells[index].Value = saved[index];
                }
                position++;
            }
        }

        private static List<int> AllColumns(DataGridView dgv)
        {
            return Enumerable.Range(0, dgv.Columns.Count).ToList();
        }

        private static Dictionary<int, string> ReadRow(XmlNode rowNode)
        {
            return rowNode.SelectNodes("Cell").Cast<XmlElement>()
                .ToDictionary(c => int.Parse(c.GetAttribute("Index")), c => c.GetAttribute("Value"));
        }
    }
}
