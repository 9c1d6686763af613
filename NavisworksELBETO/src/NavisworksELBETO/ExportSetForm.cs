/*
 * Dialog that lets the user pick saved viewpoints to export and writes the choices into the
 * ExportSetData given to its constructor. On load it fills a checkable tree from the document's
 * saved viewpoints, appending one camera to m_Camera per viewpoint and storing that index in the
 * node's Tag. It also loads a default picture and shows an embedded web page only when a probe of
 * its address succeeds. Checking a node checks its subtree, and the export button gathers checked
 * viewpoints into m_listView3D and closes with OK.
 */
using Autodesk.Navisworks.Api;
using Newtonsoft.Json;
using RevitNavisworks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace NavisworksELBETO
{
    public partial class ExportSetForm : Form
    {
        public string m_strPath = "";
        public List<RevitNavisworks.Camera> m_listCamera = null;
        /// <summary>
        /// Shared with the caller, which reads the results after the dialog closes. Its m_Camera
        /// list must already exist when the form loads.
        /// </summary>
        public ExportSetData m_ExportSetData = null;
        public Autodesk.Navisworks.Api.Document m_doc = null;

        public ExportSetForm(ExportSetData exportSetData)
        {
            InitializeComponent();

            m_ExportSetData = exportSetData;
        }

        /// <summary>
        /// Sends a GET with a ten-second timeout and treats 200, 301 and 302 as reachable.
        /// HttpWebRequest throws WebException for error statuses and timeouts, and any exception
        /// gives false.
        /// </summary>
        protected static bool CheckPageUrl(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;//设置请求的超时时间，单位为毫秒  
                request.Method = "GET";
                // The response is disposed, so its connection is given back for the next probe.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response == null) { return false; }
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Found || response.StatusCode == HttpStatusCode.Moved)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        private void ExportSetForm_Load(object sender, EventArgs e)
        {
            SetExportView3D();
            // The probe runs on the UI thread during Load, so an unreachable address can hold the
            // form for up to the timeout before it shows.
            bool bRet = CheckPageUrl(@"https://bim.portal.example:85/test");

            if (bRet)
            {
                webBrowser1.Navigate(@"https://bim.portal.example:85/test");
                webBrowser1.Visible = true;
            }
            else
            {
                webBrowser1.Visible = false;
            }
        }

        /// <summary>
        /// Lets the user pick an image and stores its bytes in m_byTitle; cancelling the dialog
        /// leaves the previous value.
        /// </summary>
        private void m_button_TH_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Title = "打开图像",
                InitialDirectory = @"D:\ttt",
                Filter = "Image Files(*.jpg)|*.jpg;" + "|All files (*.*)|*.*"
            };

            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            using (FileStream fsAvatarIO = dlg.OpenFile() as FileStream)
            {
                m_ExportSetData.m_byTitle = new byte[fsAvatarIO.Length];
                fsAvatarIO.Read(m_ExportSetData.m_byTitle, 0, m_ExportSetData.m_byTitle.Length);
            }
        }

        /// <summary>
        /// Loads the fixed resource picture 4.JPG as the 3D model image and resets the list of
        /// extra view images to empty. A missing file throws from the FileStream constructor, which
        /// fails the form's Load.
        /// </summary>
        private void SetPicture()
        {
            using (FileStream fs = new FileStream(System.Windows.Forms.Application.StartupPath + @"\Resources\图片\4.JPG", FileMode.Open, FileAccess.Read))
            {
                m_ExportSetData.m_byExportView3DModel = new byte[fs.Length];
                m_ExportSetData.m_bytesExportViewMore = new List<byte[]>();
                fs.Read(m_ExportSetData.m_byExportView3DModel, 0, m_ExportSetData.m_byExportView3DModel.Length);
            }
        }

        /// <summary>
        /// Root viewpoints become top-level nodes. Every root folder's content is placed under one
        /// node named after the first folder met, and that node is added after the loop, below all
        /// root viewpoints.
        /// </summary>
        private void SetExportView3D()
        {
            ViewData ExportView3D = new ViewData();
            ExportView3D.m_listChildView = new List<ViewData>();
            TreeNode folderNode = null;
            SetPicture();
            foreach (Autodesk.Navisworks.Api.SavedItem savedItem in Autodesk.Navisworks.Api.Application.ActiveDocument.SavedViewpoints.RootItem.Children)
            {
                if (savedItem is Autodesk.Navisworks.Api.SavedViewpoint savedViewpoint)
                {
                    TreeNode viewNode = new TreeNode
                    {
                        Text = savedViewpoint.DisplayName
                    };
                    // Tag is read before the camera is added, so it equals that camera's index in
                    // m_Camera. Folder nodes keep a null Tag, which GetSelectedNode relies on.
                    viewNode.Tag = m_ExportSetData.m_Camera.Count;
                    viewNode.Checked = false;
                    m_ExportSetData.m_Camera.Add(RevitNavisworks.AdskConversions.NavisworksCamera.CameraFromNwdSavedViewpoint(savedViewpoint));
                    m_treeView_3DView.Nodes.Add(viewNode);
                    continue;
                }
                if (folderNode == null)
                {
                    folderNode = new TreeNode(((Autodesk.Navisworks.Api.FolderItem)savedItem).DisplayName);
                }
                GetChildView(folderNode, savedItem);
            }
            if (folderNode != null)
            {
                m_treeView_3DView.Nodes.Add(folderNode);
            }
        }

        private void GetChildView(TreeNode treeNode, Autodesk.Navisworks.Api.SavedItem savedItem)
        {
            // Recursive version of the root loop: each nested folder gets its own node, attached
            // after its content is built.
            foreach (Autodesk.Navisworks.Api.SavedItem ChildSavedItem in ((Autodesk.Navisworks.Api.FolderItem)savedItem).Children)
            {
                if (ChildSavedItem is Autodesk.Navisworks.Api.SavedViewpoint savedViewpoint)
                {
                    TreeNode viewNode = new TreeNode
                    {
                        Text = savedViewpoint.DisplayName
                    };
                    viewNode.Tag = m_ExportSetData.m_Camera.Count;
                    viewNode.Checked = false;
                    m_ExportSetData.m_Camera.Add(RevitNavisworks.AdskConversions.NavisworksCamera.CameraFromNwdSavedViewpoint(savedViewpoint));
                    treeNode.Nodes.Add(viewNode);
                    continue;
                }

                TreeNode folderNode = new TreeNode(((Autodesk.Navisworks.Api.FolderItem)ChildSavedItem).DisplayName);
                GetChildView(folderNode, ChildSavedItem);
                treeNode.Nodes.Add(folderNode);
            }
        }

        private void m_treeView_3DView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// Sets every descendant's Checked state; each assignment also raises BeforeCheck for that
        /// node.
        /// </summary>
        private void SetChildChecked(TreeNode node, bool check)
        {
            foreach (TreeNode tn in node.Nodes)
            {
                tn.Checked = check;
                if (tn.Nodes.Count > 0)
                {
                    SetChildChecked(tn, check);
                }
            }
        }

        /// <summary>
        /// BeforeCheck fires before the node's own state changes, so the children receive the state
        /// the node is about to take.
        /// </summary>
        private void m_treeView_3DView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            SetChildChecked(e.Node, !e.Node.Checked);
        }

        /// <summary>
        /// Walks the whole tree, including below unchecked folders, so a checked viewpoint under an
        /// unchecked folder is still exported. Each kept view takes the node text as its name and
        /// its camera's JSON name through the Tag index.
        /// </summary>
        private void GetSelectedNode(TreeNodeCollection Nodes)
        {
            foreach (TreeNode node in Nodes)
            {
                if (node.Checked)
                {
                    // A checked viewpoint is kept; a checked folder keeps the viewpoints under it.
                    if (node.Tag != null)
                        m_ExportSetData.m_listView3D.Add(new ViewData { m_strName = node.Text, m_strCameraJsonName = m_ExportSetData.m_Camera[(int)node.Tag].m_strCameraJsonName });
                    else
                        GetSelectedNode(node.Nodes);
                }
                else
                {
                    if (node.Nodes.Count > 0)
                        GetSelectedNode(node.Nodes);
                }
            }
        }

        /// <summary>
        /// 导出: keeps the checked viewpoints and the 实时加载 choice, and closes with OK.
        /// </summary>
        private void m_button_ExportSet_Click(object sender, EventArgs e)
        {
            // Starting from a new list means a second click does not duplicate earlier entries.
            m_ExportSetData.m_listView3D = new List<ViewData>();
            GetSelectedNode(m_treeView_3DView.Nodes);
            m_ExportSetData.m_bIsExportSx = m_checkBox_bSX.Checked;
            // Setting DialogResult on a modal form closes it; the 取消 button closes with Cancel
            // through its own DialogResult.
            DialogResult = DialogResult.OK;
        }

        private void webBrowser1_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExportSetForm));
            m_button_ExportSet = new Button();
            button2 = new Button();
            groupBox2 = new GroupBox();
            m_button_TH = new Button();
            m_pictureBox = new PictureBox();
            groupBox4 = new GroupBox();
            m_treeView_3DView = new TreeView();
            groupBox3 = new GroupBox();
            m_grid = new SourceGrid.Grid();
            webBrowser1 = new WebBrowser();
            m_checkBox_bSX = new CheckBox();
            ((ISupportInitialize)m_pictureBox).BeginInit();
            SuspendLayout();
            // 
            // m_button_ExportSet
            // 
            m_button_ExportSet.Location = new Point(923, 831);
            m_button_ExportSet.Margin = new Padding(2);
            m_button_ExportSet.Name = "m_button_ExportSet";
            m_button_ExportSet.Size = new Size(88, 25);
            m_button_ExportSet.TabIndex = 0;
            m_button_ExportSet.Text = "导出";
            m_button_ExportSet.UseVisualStyleBackColor = true;
            m_button_ExportSet.Click += m_button_ExportSet_Click;
            // 
            // button2
            // 
            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new Point(1057, 831);
            button2.Margin = new Padding(2);
            button2.Name = "button2";
            button2.Size = new Size(88, 25);
            button2.TabIndex = 1;
            button2.Text = "取消";
            button2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            groupBox2.Location = new Point(15, 348);
            groupBox2.Margin = new Padding(2);
            groupBox2.Name = "groupBox2";
            groupBox2.Padding = new Padding(2);
            groupBox2.Size = new Size(333, 348);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "选择视点";
            // 
            // m_button_TH
            // 
            m_button_TH.Location = new Point(105, 240);
            m_button_TH.Name = "m_button_TH";
            m_button_TH.RightToLeft = RightToLeft.No;
            m_button_TH.Size = new Size(108, 28);
            m_button_TH.TabIndex = 4;
            m_button_TH.Text = "选择";
            m_button_TH.UseVisualStyleBackColor = true;
            m_button_TH.Click += m_button_TH_Click;
            // 
            // m_pictureBox
            // 
            m_pictureBox.BackColor = System.Drawing.Color.White;
            m_pictureBox.BackgroundImageLayout = ImageLayout.Stretch;
            m_pictureBox.BorderStyle = BorderStyle.FixedSingle;
            m_pictureBox.Location = new Point(671, 81);
            m_pictureBox.Name = "m_pictureBox";
            m_pictureBox.Size = new Size(474, 701);
            m_pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            m_pictureBox.TabIndex = 4;
            m_pictureBox.TabStop = false;
            // 
            // groupBox4
            // 
            groupBox4.Location = new Point(360, 81);
            groupBox4.Margin = new Padding(2);
            groupBox4.Name = "groupBox4";
            groupBox4.Padding = new Padding(2);
            groupBox4.Size = new Size(291, 701);
            groupBox4.TabIndex = 6;
            groupBox4.TabStop = false;
            groupBox4.Text = "选择视点";
            // 
            // m_treeView_3DView
            // 
            m_treeView_3DView.CheckBoxes = true;
            m_treeView_3DView.Location = new Point(376, 102);
            m_treeView_3DView.Margin = new Padding(2);
            m_treeView_3DView.Name = "m_treeView_3DView";
            m_treeView_3DView.Size = new Size(264, 663);
            m_treeView_3DView.TabIndex = 3;
            m_treeView_3DView.BeforeCheck += m_treeView_3DView_BeforeCheck;
            m_treeView_3DView.NodeMouseClick += m_treeView_3DView_NodeMouseClick;
            // 
            // groupBox3
            // 
            groupBox3.Location = new Point(1148, 81);
            groupBox3.Margin = new Padding(2);
            groupBox3.Name = "groupBox3";
            groupBox3.Padding = new Padding(2);
            groupBox3.Size = new Size(928, 701);
            groupBox3.TabIndex = 10;
            groupBox3.TabStop = false;
            groupBox3.Text = "Navisworks模型结构(如:2.其他设施)";
            // 
            // m_grid
            // 
            m_grid.Cursor = Cursors.SizeAll;
            m_grid.EnableSort = true;
            m_grid.Location = new Point(1155, 102);
            m_grid.Name = "m_grid";
            m_grid.OptimizeMode = SourceGrid.CellOptimizeMode.DisableBorders;
            m_grid.SelectionMode = SourceGrid.GridSelectionMode.Cell;
            m_grid.Size = new Size(911, 663);
            m_grid.TabIndex = 11;
            m_grid.TabStop = true;
            m_grid.ToolTipText = "";
            // 
            // webBrowser1
            // 
            webBrowser1.Location = new Point(368, 147);
            webBrowser1.Margin = new Padding(2);
            webBrowser1.MinimumSize = new Size(15, 16);
            webBrowser1.Name = "webBrowser1";
            webBrowser1.Size = new Size(1707, 698);
            webBrowser1.TabIndex = 16;
            webBrowser1.TabStop = false;
            webBrowser1.Navigated += webBrowser1_Navigated;
            webBrowser1.Navigating += webBrowser1_Navigating;
            // 
            // m_checkBox_bSX
            // 
            m_checkBox_bSX.AutoSize = true;
            m_checkBox_bSX.Location = new Point(32, 723);
            m_checkBox_bSX.Name = "m_checkBox_bSX";
            m_checkBox_bSX.Size = new Size(74, 21);
            m_checkBox_bSX.TabIndex = 17;
            m_checkBox_bSX.Text = "实时加载";
            m_checkBox_bSX.UseVisualStyleBackColor = true;
            // 
            // ExportSetForm
            // 
            AutoScaleDimensions = new SizeF(8F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = System.Drawing.Color.White;
            ClientSize = new Size(2101, 869);
            Controls.Add(m_checkBox_bSX);
            Controls.Add(webBrowser1);
            Controls.Add(m_grid);
            Controls.Add(m_treeView_3DView);
            Controls.Add(m_pictureBox);
            Controls.Add(button2);
            Controls.Add(m_button_TH);
            Controls.Add(m_button_ExportSet);
            Controls.Add(groupBox2);
            Controls.Add(groupBox4);
            Controls.Add(groupBox3);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Margin = new Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportSetForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "设置导出参数";
            Load += ExportSetForm_Load;
            ((ISupportInitialize)m_pictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private Button m_button_ExportSet;
        private Button button2;
        private GroupBox groupBox2;
        private Button m_button_TH;
        private PictureBox m_pictureBox;
        private GroupBox groupBox4;
        private TreeView m_treeView_3DView;
        private GroupBox groupBox3;
        private SourceGrid.Grid m_grid;
        private WebBrowser webBrowser1;
        private CheckBox m_checkBox_bSX;

        #endregion
    }
}
