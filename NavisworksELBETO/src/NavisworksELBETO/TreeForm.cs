/*
 * Window that shows an ElementsTree as a checkable, fully expanded tree. Each node's text is the
 * tree node's Xh, and its Tag is the node's ModelItem. The tree passed to the constructor is
 * turned into nodes on Load by SetTreeView, which relies on AddTreeChildren to fill the levels
 * below recursively.
 */
using Autodesk.Navisworks.Api;
using RevitNavisworks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ModelItem = Autodesk.Navisworks.Api.ModelItem;

namespace NavisworksELBETO
{
    public class TreeForm : Form
    {
        public ElementsTree m_ElementsTree = null;

        private Autodesk.Navisworks.Api.Document m_doc = null;

        public TreeForm(ElementsTree elementsTree)
        {
            InitializeComponent();
            m_ElementsTree = elementsTree;
            m_TreeView.Nodes.Clear();
        }

        private void TreeForm_Load(object sender, EventArgs e)
        {
            SetTreeView(m_TreeView, m_ElementsTree);
            m_TreeView.ExpandAll();
        }

        /// <summary>
        /// A null tree adds nothing. Otherwise one root node is appended, so calling this twice on
        /// the same view gives two roots.
        /// </summary>
        public static void SetTreeView(TreeView treeView, ElementsTree elementsTree)
        {
            if (null == elementsTree)
            {
                return;
            }

            TreeNode treeNodeRoot = new TreeNode(elementsTree.Xh)
            {
                Tag = elementsTree.ModelItem
            };

            AddTreeChildren(treeNodeRoot, elementsTree.ChildrenElementsTree);
            treeView.Nodes.Add(treeNodeRoot);
        }

        /// <summary>
        /// Children keep the order of listElesTree, and each child's own subtree is filled before
        /// the child is attached to its parent.
        /// </summary>
        public static void AddTreeChildren(TreeNode treeNodeP, List<ElementsTree> listElesTree)
        {
            if (listElesTree.Count > 0)
            {
                foreach (ElementsTree elesTree in listElesTree)
                {
                    TreeNode nodeChild = new TreeNode(elesTree.Xh)
                    {
                        Tag = elesTree.ModelItem
                    };

                    AddTreeChildren(nodeChild, elesTree.ChildrenElementsTree);
                    treeNodeP.Nodes.Add(nodeChild);
                }
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeForm));
            this.m_TreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // m_TreeView
            // 
            this.m_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TreeView.CheckBoxes = true;
            this.m_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TreeView.ImageIndex = 3;
            this.m_TreeView.Location = new System.Drawing.Point(3, 3);
            this.m_TreeView.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.m_TreeView.Name = "m_TreeView";
            this.m_TreeView.SelectedImageIndex = 3;
            this.m_TreeView.ShowPlusMinus = false;
            this.m_TreeView.Size = new System.Drawing.Size(318, 498);
            this.m_TreeView.TabIndex = 7;
            // 
            // TreeForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(324, 504);
            this.Controls.Add(this.m_TreeView);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "TreeForm";
            this.Load += new System.EventHandler(this.TreeForm_Load);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TreeView m_TreeView;
        #endregion
    }
}
