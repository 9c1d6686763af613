/*
 * Builds one context menu when the grid is constructed and shows it when the right mouse button is
 * released over the grid. The grid's other behaviour is unchanged. The five hooks are empty here,
 * so the menu does nothing until a subclass fills them. A subclass that overrides OnMouseUp
 * without calling the base method stops the MouseUp event, and with it this menu.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// DataGridView with a five-item right-click menu. Each menu button calls its virtual hook,
    /// which subclasses override.
    /// </summary>
    public class LzDataGridView : DataGridView
    {
        /// <summary>
        /// Created once and reused for every right click. The read-only Strip property returns this
        /// same instance, so callers can add items to it.
        /// </summary>
        private ContextMenuStrip strip;

        public LzDataGridView()
        {
            IntialLzDataGridView();
        }

        /// <summary>
        /// 初始化产品表格
        /// </summary>
        private void IntialLzDataGridView()
        {
            strip = new ContextMenuStrip();
            ToolStripButton addButton = new ToolStripButton("Add");
            ToolStripButton cutButton = new ToolStripButton("Cut");
            ToolStripButton copyButton = new ToolStripButton("Copy");
            ToolStripButton stickButton = new ToolStripButton("Stick");
            ToolStripButton deleteButton = new ToolStripButton("Delete");
            addButton.Click += new EventHandler(LzDataGridView_AddClick);
            cutButton.Click += new EventHandler(LzDataGridView_CutClick);
            copyButton.Click += new EventHandler(LzDataGridView_CopyClick);
            stickButton.Click += new EventHandler(LzDataGridView_StickClick);
            deleteButton.Click += new EventHandler(LzDataGridView_DeleteClick);

            this.strip.Items.Add(addButton);
            this.strip.Items.Add(cutButton);
            this.strip.Items.Add(copyButton);
            this.strip.Items.Add(stickButton);
            this.strip.Items.Add(deleteButton);
            // Subscribes to the grid's own MouseUp event, so the menu opens on release and not on
            // press.
            this.MouseUp += new MouseEventHandler(LzDataGridView_MouseUp);
        }
        /// <summary>
        /// 弹出菜单的设置
        /// </summary>
        public ContextMenuStrip Strip
        {
            get { return strip; }
        }

        private void LzDataGridView_MouseUp(object sender, MouseEventArgs e)
        {

            // Left and middle button releases pass through with no menu.
            if (e.Button == MouseButtons.Right)
            {
                // e.X and e.Y are in the grid's client coordinates, which is what Show(this,
                // point) expects, so the menu opens at the pointer.
                this.Strip.Show(this, new System.Drawing.Point(e.X, e.Y));
            }

        }

        /// <summary>
        /// Reached only through the Add button's Click handler. Each of the other hooks below is
        /// likewise reached only through its own menu button.
        /// </summary>
        protected virtual void AddClick()
        {
        }

        protected virtual void CutClick()
        {
        }

        protected virtual void CopyClick()
        {
        }

        protected virtual void StickClick()
        {
        }

        protected virtual void DeleteClick()
        {
        }

        private void LzDataGridView_AddClick(object sender, EventArgs e)
        {
            AddClick();
        }

        private void LzDataGridView_CopyClick(object sender, EventArgs e)
        {
            CopyClick();
        }

        private void LzDataGridView_StickClick(object sender, EventArgs e)
        {
            StickClick();
        }

        private void LzDataGridView_CutClick(object sender, EventArgs e)
        {
            CutClick();
        }

        private void LzDataGridView_DeleteClick(object sender, EventArgs e)
        {
            DeleteClick();
        }
    }
}
