/*
 * Lets the user pick a Revit element type from an image combo box and bring more types into the
 * document with the "..." button. Each InitializeData overload stores a document, a category code
 * or a predicate, a name key and a search mode, then calls FillImgGrpCmb. That method collects the
 * document's ElementType objects, keeps those that pass the category test, the case-insensitive
 * name test and the optional predicate, and appends them as combo items. The load button opens
 * FamilyLoadForm or loads a family file in a transaction, then clears and refills the list.
 * Selection changes come out through SelectedTypeChanged and GetSelectedType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class ImageTypeLoadControl : UserControl
    {
        /// <summary>
        /// Set only by the two UIApplication overloads. The Document overload switches to DataBase
        /// mode, whose load path uses m_doc and not this field.
        /// </summary>
        private UIApplication m_uiapp;
        private Document m_doc;
        /// <summary>
        /// Holds the BuiltInCategory as an int and is compared with Category.Id.IntegerValue. The
        /// rules overload writes the pass-all value here instead.
        /// </summary>
        private int m_categoryValue;
        /// <summary>
        /// Null means no extra predicate. Only the rules overload sets it and nothing resets it, so
        /// it keeps applying to later fills and refills.
        /// </summary>
        private Func<ElementType, bool> m_rules;
        private string m_searchKey = string.Empty;
        private string m_famiyPath;
        /// <summary>
        /// File makes the load button open FamilyLoadForm. Any other mode loads the file at
        /// m_famiyPath directly.
        /// </summary>
        private SearchMode m_searchMode;
        private int m_itemCount;
        private LzExternalCommand m_cmd;

        #region 公开属性
        public event EventHandler<SelectedTypeChangedEventArgs> SelectedTypeChanged;
        /// <summary>
        /// 所有Item
        /// </summary>
        public IEnumerable<ImageGroupComboBoxItem> Items { get { return this.imageGroupComboBox1.Items.Cast<ImageGroupComboBoxItem>(); } }
        public System.Windows.Forms.ComboBox ListComboBox { get { return this.imageGroupComboBox1; } }
        public ImageTypeButtonViewer ListButtonViewer { get { return new ImageTypeButtonViewer(this.imageGroupComboBox1); } }
        #endregion

        #region 公开方法

        /// <summary>
        /// 设置当前选择的Item
        /// </summary>
        /// <param name="item"></param>
        public void SetCurrentItem(ImageGroupComboBoxItem item)
        {
            // An item that is not already in the list is ignored, and the current selection stays
            // as it is.
            if (this.imageGroupComboBox1.Items.Contains(item))
            {
                // Changing the selected index raises SelectedIndexChanged, which passes the change
                // on as SelectedTypeChanged.
                this.imageGroupComboBox1.SelectedItem = item;
            }
        }
      
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="category"></param>
        public void InitializeData(Document doc, BuiltInCategory category)
        {
            this.m_doc = doc;
            m_categoryValue = (int)category;
            this.m_searchMode = SearchMode.DataBase;
            // The list is not cleared here, so each call appends another full set of matches.
            // m_rules and m_searchKey keep whatever earlier calls stored.
            this.FillImgGrpCmb();
            this.imageGroupComboBox1.Refresh();
        }

        /// <summary>
        /// 初始化（族库内搜索）
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="category"></param>
        /// <param name="familyPath"></param>
        /// <param name="searchKey"></param>
        /// <param name="searchMode"></param>
        public void InitializeData(UIApplication uiapp, BuiltInCategory category, string familyPath, string searchKey = "", SearchMode searchMode = SearchMode.File)
        {
            this.m_uiapp = uiapp;
            // Reads the active document, so a project must be open when this is called.
            this.m_doc = uiapp.ActiveUIDocument.Document;
            this.m_categoryValue = (int)category;
            this.m_searchKey = searchKey;
            this.m_famiyPath = familyPath;
            this.m_searchMode = searchMode;
            this.FillImgGrpCmb();
            this.imageGroupComboBox1.Refresh();
        }

        /// <summary>
        /// 初始化（项目文件内搜索）
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="rules"></param>
        /// <param name="familyPath"></param>
        /// <param name="searchKey"></param>
        /// <param name="searchMode"></param>
        public void InitializeData(UIApplication uiapp, Func<ElementType, bool> rules, string familyPath, string searchKey = "", SearchMode searchMode = SearchMode.File)
        {
            this.m_uiapp = uiapp;
            this.m_doc = uiapp.ActiveUIDocument.Document;
            this.m_rules = rules;
            // -10000 lets every category through, so the rules alone decide.
            this.m_categoryValue = -10000;
            this.m_searchKey = searchKey;
            this.m_famiyPath = familyPath;
            this.m_searchMode = searchMode;
            this.FillImgGrpCmb();
            this.imageGroupComboBox1.Refresh();
        }

        /// <summary>
        /// 填充ImageGroupComboBox
        /// </summary>
        /// <param name="searchKey"></param>
        private void FillImgGrpCmb(string searchKey)
        {
            // A null key counts as empty, and an empty key matches every name because Contains("")
            // is true.
            string upperKey = (searchKey ?? string.Empty).ToUpperInvariant();
            // Unlike the parameterless fill, this overload needs an exact category match and has
            // no try/catch, so exceptions reach the caller.
            FilteredElementCollector collector = new FilteredElementCollector(this.m_doc).OfClass(typeof(ElementType));
            var types = from ElementType f in collector
                        where f.Category != null && f.Category.Id.IntegerValue == m_categoryValue
                        && f.Name.ToUpperInvariant().Contains(upperKey)
                        select f;
            if (m_rules == null)
            {
                ImageGroupComboBoxItem[] itemArray = types.Select(f => (ImageGroupComboBoxItem)f).ToArray();
                this.m_itemCount = itemArray.Length;
                this.imageGroupComboBox1.Items.AddRange(itemArray);
            }
            else
            {
                // The predicate runs only on types that already passed the category and name
                // tests.
                var filteredTypes = types.Where(m_rules).ToList();                
                foreach (var item in filteredTypes)
                {
                    this.m_itemCount = filteredTypes.Count();
                    this.imageGroupComboBox1.Items.Add((ImageGroupComboBoxItem)item);
                }         
            }           
        }

        /// <summary>
        /// （族库内搜索）重新填充ImageGroupComboBox
        /// </summary>
        /// <param name="builtCategory"></param>
        /// <param name="searchKey"></param>
        public void ReFillImgGrpCmb(BuiltInCategory builtCategory, string searchKey)
        {
            // Overwrites the stored category but not m_searchKey. A later refill from the load
            // button uses this category with the key given at initialisation, not the key passed
            // here.
            this.m_categoryValue = (int)builtCategory;
            this.imageGroupComboBox1.Items.Clear();
            this.FillImgGrpCmb(searchKey);           
            this.imageGroupComboBox1.Refresh();
        }

        /// <summary>
        /// 获取选中的项族
        /// </summary>
        /// <returns></returns>
        public ElementType GetSelectedType()
        {
            ImageGroupComboBoxItem item = this.imageGroupComboBox1.SelectedItem as ImageGroupComboBoxItem;
            // Returns null when nothing is selected or when the selected item's Tag is not an
            // ElementType.
            return item == null ? null : item.Tag as ElementType;
        }
        #endregion

        [DefaultValue(48)]
        public int ItemHeight
        {
            get { return imageGroupComboBox1.ItemHeight; }
            set { this.imageGroupComboBox1.ItemHeight=value; }
        }

        public ImageTypeLoadControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the combo box and its ImageList exist only
            // from then on.
            this.imageGroupComboBox1.ImageList.Images.Add(Resources.Resource.IF_NO_THUMBNAIL);
        }

        #region 私有方法
        private void btnLoad_Click(object sender, EventArgs e)
        {
            if (this.m_searchMode == SearchMode.File)
            {
                // Passes this control and BuiltInCategory.INVALID. The dialog gets no category
                // filter from here, only the stored search key.
                FamilyLoadForm frm = new FamilyLoadForm(this.m_uiapp, this, BuiltInCategory.INVALID, this.m_searchKey);
                frm.ShowDialog();
            }
            else
            {
                try
                {
                    // If LoadFamily throws, the transaction is disposed without Commit, which
                    // rolls it back, and the message box shows the error.
                    using (Transaction trans = new Transaction(m_doc, "Load Type"))
                    {
                        trans.Start();
                        m_doc.LoadFamily(m_famiyPath);

                        trans.Commit();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                
            }
            // Runs after both branches, even after a failed load, so the list is rebuilt from the
            // document's current types.
            imageGroupComboBox1.Items.Clear();
            FillImgGrpCmb();
            imageGroupComboBox1.Refresh();
        }

        private void FillImgGrpCmb()
        {
            try
            {
                // Example: key "door" becomes "DOOR" and matches a type named "Single Door". A
                // null key matches every name.
                string upperKey = (this.m_searchKey ?? string.Empty).ToUpperInvariant();
                FilteredElementCollector collector = new FilteredElementCollector(this.m_doc).OfClass(typeof(ElementType));
                // With the pass-all value the category test short-circuits, so types whose
                // Category is null are kept too.
                var types = from ElementType f in collector
                            where (this.m_categoryValue == -10000 || f.Category != null && f.Category.Id.IntegerValue == this.m_categoryValue)
                            && f.Name.ToUpperInvariant().Contains(upperKey)
                            select f;
                if (this.m_rules == null)
                {
                    ImageGroupComboBoxItem[] itemArray = types.Select(f => (ImageGroupComboBoxItem)f).ToArray();
                    this.m_itemCount = itemArray.Length;
                    imageGroupComboBox1.Items.AddRange(itemArray);
                }
                else
                {
                    var filteredTypes = types.Where(this.m_rules).ToList();

                    this.m_itemCount = filteredTypes.Count();
                    foreach (var item in filteredTypes)
                    {                       
                        imageGroupComboBox1.Items.Add((ImageGroupComboBoxItem)item);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }


        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Keeps the item height 4 pixels below the control height. The designer's 52-pixel
            // height gives the default ItemHeight of 48.
            this.imageGroupComboBox1.ItemHeight = this.Height - 4;
        }

        private void imageGroupComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedTypeChanged != null)
            {
                // ElementType in the args is null when the selection was cleared or the item
                // carries no ElementType.
                SelectedTypeChangedEventArgs args = new SelectedTypeChangedEventArgs(this.GetSelectedType());
                this.SelectedTypeChanged(this, args);
            }
        }
        #endregion

        #region 组件设计器生成的代码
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
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnLoad = new System.Windows.Forms.Button();
            this.imageGroupComboBox1 = new ImageGroupComboBox();
            this.SuspendLayout();
            // 
            // btnLoad
            // 
            this.btnLoad.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnLoad.Location = new System.Drawing.Point(226, 0);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(24, 52);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "...";
            this.toolTip1.SetToolTip(this.btnLoad, "载入族");
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // imageGroupComboBox1
            // 
            this.imageGroupComboBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageGroupComboBox1.ItemHeight = 48;
            this.imageGroupComboBox1.Location = new System.Drawing.Point(0, 0);
            this.imageGroupComboBox1.Name = "imageGroupComboBox1";
            this.imageGroupComboBox1.Size = new System.Drawing.Size(226, 54);
            this.imageGroupComboBox1.TabIndex = 0;
            this.imageGroupComboBox1.SelectedIndexChanged += new System.EventHandler(this.imageGroupComboBox1_SelectedIndexChanged);
            // 
            // ImageTypeLoadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.imageGroupComboBox1);
            this.Controls.Add(this.btnLoad);
            this.Name = "ImageTypeLoadControl";
            this.Size = new System.Drawing.Size(250, 52);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnLoad;
        private ImageGroupComboBox imageGroupComboBox1;
        #endregion
    }
        /// <summary>
        /// 项族改变时触发的事件参数
        /// </summary>
        public class SelectedTypeChangedEventArgs : EventArgs
        {
            /// <summary>
            /// 获取当前选中的项族
            /// </summary>
            public ElementType ElementType { get; set; }

            public SelectedTypeChangedEventArgs(ElementType eleType)
                : base()
            {
                this.ElementType = eleType;
            }
        }
}
