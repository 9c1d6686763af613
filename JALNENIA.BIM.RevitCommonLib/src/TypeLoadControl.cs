/*
 * A WinForms user control that lists one category's family types in a grouped combo box and has a
 * button that loads a family file. InitializeData must run first: it stores the document,
 * category, path and search mode and then fills the list. Until it runs, FillGrpCmb does nothing.
 * In File mode a successful load refills the list so the new types appear. GetSelectedType returns
 * the type held in the Tag of the selected item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class TypeLoadControl : UserControl
    {
        private UIApplication m_uiapp;
        private Document m_doc;

        private ElementId m_categoryid;

        private string m_searchKey = "";

        private string m_famiyPath;

        private SearchMode m_searchMode = SearchMode.File;

        private int symbolCount;

        private System.ComponentModel.IContainer components = null;
        private GroupComboBox gcmbSymbol;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnLoad;

        public TypeLoadControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// uiapp must have an active document, because its Document becomes the one searched and
        /// loaded into.
        /// </summary>
        public void InitializeData(UIApplication uiapp, BuiltInCategory category,
            string familyPath, string searchKey = "", SearchMode searchMode=SearchMode.File)
        {
            m_uiapp = uiapp;
            m_doc = uiapp.ActiveUIDocument.Document;
            m_categoryid = new ElementId(category);
            //默认根据文件查找族类型，如果有特殊需求，可以根据关键字查询族类型
            m_searchKey = searchKey;
            m_famiyPath = familyPath;
            m_searchMode = searchMode;
            FillGrpCmb();
        }

        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        public ElementType GetSelectedType()
        {
            if (gcmbSymbol.SelectedItem != null)
            {
                return ((GroupComboBoxItem)gcmbSymbol.SelectedItem).Tag as ElementType;
            }
            return null;
        }
        private void btnLoad_Click(object sender, EventArgs e)
        {
            if (m_searchMode == SearchMode.File)
            {
                Autodesk.Revit.UI.UIApplication uiapp = new UIApplication(m_doc.Application); ;
                // The family is loaded from m_famiyPath; a load that raised a task dialog is
                // reported and the list is left unchanged.
                FamilyLoad.LoadFamily(uiapp, m_famiyPath, out FamilyLoadOption flo, out Family family);
                if (flo.HasTaskDialog)
                {
                    TaskDialog.Show("Revit", "族加载故障");
                    return;
                }
                // The list is rebuilt only when a family came back, so a failed load keeps the
                // current items.
                if (family != null)
                {
                    this.FillGrpCmb();
                }
            }
            else
            {
                Autodesk.Revit.UI.TaskDialog.Show("Info", "无法从外部语句获取加载族类型");
            }
        }

        /// <summary>
        /// Fills the list only after InitializeData has set a document and a valid category. The
        /// old items are cleared first so that a refill after loading adds no duplicates.
        /// </summary>
        private void FillGrpCmb()
        {
            if (m_doc == null || m_categoryid == null || m_categoryid == ElementId.InvalidElementId)
            {
                return;
            }
            gcmbSymbol.Items.Clear();
            List<ElementType> elementTypes = GetFamilySymbols(m_doc, m_categoryid);
            if (elementTypes != null && elementTypes.Count > 0)
            {
                Func<Autodesk.Revit.DB.ElementType, string> keySelector = t =>
                {
                    return t.FamilyName;
                };
                // Sorts by family name, then by type name, so each family's types sit together in
                // the order the group key selector expects.
                elementTypes.Sort((ft1, ft2) => {
                    if (ft1.FamilyName != ft2.FamilyName)
                    {
                        return ft1.FamilyName.CompareTo(ft2.FamilyName);
                    }
                    else
                    {
                        return ft1.Name.CompareTo(ft2.Name);
                    }
                });

                gcmbSymbol.Items.AddRange(elementTypes.ToArray());

                gcmbSymbol.SetGroupKeySelector(keySelector);

                gcmbSymbol.Rebuild();
            }
        }

        private List<ElementType> GetFamilySymbols(Document doc, ElementId categoryId)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // Only FamilySymbol instances of the category are kept, so system types of that
            // category are left out.
            collector.OfCategoryId(categoryId).OfClass(typeof(FamilySymbol));
            return collector.OfType<ElementType>().ToList();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Leaves 25 pixels for the 23-pixel button and a 2-pixel gap; e.g. a width of 200
            // gives a 175-wide combo box and a button at Left 177, as in the designer layout.
            this.gcmbSymbol.Width = this.ClientSize.Width - 25;
            this.btnLoad.Left = this.gcmbSymbol.Right + 2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gcmbSymbol = new GroupComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnLoad = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // gcmbSymbol
            // 
            this.gcmbSymbol.Location = new System.Drawing.Point(0, 2);
            this.gcmbSymbol.Name = "gcmbSymbol";
            this.gcmbSymbol.Size = new System.Drawing.Size(175, 20);
            this.gcmbSymbol.TabIndex = 0;
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(177, 1);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(23, 23);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "...";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // TypeLoadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.gcmbSymbol);
            this.Name = "TypeLoadControl";
            this.Size = new System.Drawing.Size(200, 26);
            this.ResumeLayout(false);
        }
    }
}
