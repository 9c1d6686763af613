/*
 * Level grid that builds its own five-button menu and shows it only when every row from
 * App.levelDisplayedIndex on has a non-empty Level_Description. Its OnMouseUp handles right-button
 * releases without calling the base method, so MouseUp is not raised and the inherited menu never
 * opens. Other buttons go through the base as usual. Add, Cut, Copy and Delete are overridden with
 * empty bodies, and Stick falls through to the base's empty hook.
 */
using System;
using System.Windows.Forms;


namespace JALNENIA.BIM.RevitCommonLib
{
    public class LzDataGridViewLevel : LzDataGridView
    {
        /// <summary>
        /// A separate menu from the base class's. The new Strip property hides the base one, so
        /// code that holds this grid as an LzDataGridView gets the base menu instead.
        /// </summary>
        private ContextMenuStrip strip;

        public LzDataGridViewLevel()
        {
            // The base constructor has already run here, so both menus exist on every instance.
            strip = new ContextMenuStrip();
            ToolStripButton addButton = new ToolStripButton("Add");
            ToolStripButton cutButton = new ToolStripButton("Cut");
            ToolStripButton copyButton = new ToolStripButton("Copy");
            ToolStripButton stickButton = new ToolStripButton("Stick");
            ToolStripButton deleteButton = new ToolStripButton("Delete");
            addButton.Click += new EventHandler(LzDataGridViewLevel_AddClick);
            cutButton.Click += new EventHandler(LzDataGridViewLevel_CutClick);
            copyButton.Click += new EventHandler(LzDataGridViewLevel_CopyClick);
            stickButton.Click += new EventHandler(LzDataGridViewLevel_StickClick);
            deleteButton.Click += new EventHandler(LzDataGridViewLevel_DeleteClick);

            this.strip.Items.Add(addButton);
            this.strip.Items.Add(cutButton);
            this.strip.Items.Add(copyButton);
            this.strip.Items.Add(stickButton);
            this.strip.Items.Add(deleteButton);
        }

        /// <summary>
        /// 弹出菜单的设置
        /// </summary>
        public new ContextMenuStrip Strip
        {
            get { return strip; }
        }

        private void LzDataGridViewLevel_MouseUp(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                Strip.Show(this, new System.Drawing.Point(e.X, e.Y));
            }

        }

        protected override void OnMouseUp(MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                // A blank level name anywhere in the range blocks the menu and shows no message.
                if (this.HaveNullValue())
                {

                }
                else
                    Strip.Show(this, new System.Drawing.Point(e.X, e.Y));
            }
            else
            {
                // Only releases of other buttons reach base.OnMouseUp and the MouseUp event.
                base.OnMouseUp(e);
            }
        }


        private void LzDataGridViewLevel_DeleteClick(object sender, EventArgs e)
        {
            DeleteClick();
        }
        private void LzDataGridViewLevel_AddClick(object sender, EventArgs e)
        {
            AddClick();
        }
        private void LzDataGridViewLevel_CutClick(object sender, EventArgs e)
        {
            CutClick();
        }
        private void LzDataGridViewLevel_CopyClick(object sender, EventArgs e)
        {
            CopyClick();
        }
        private void LzDataGridViewLevel_StickClick(object sender, EventArgs e)
        {
            StickClick();
        }
        protected override void AddClick()
        {

        }

        protected override void CopyClick()
        {



        }

        protected override void CutClick()
        {

        }

        protected override void DeleteClick()
        {


        }

        private bool HaveNullValue(int index)
        {
            // Needs a column named Level_Description. A value that is not a string becomes null
            // through as, so it counts as empty.
            string levelName = this["Level_Description", index].Value as string;
            return string.IsNullOrEmpty(levelName);
        }

        private bool HaveNullValue()
        {
            // Rows before App.levelDisplayedIndex are not checked. The new-row placeholder is
            // skipped because its cells are blank.
            for (int i = App.levelDisplayedIndex; i < this.RowCount; i++)
                if (!Rows[i].IsNewRow && HaveNullValue(i))
                    return true;
            return false;
        }
    }
}
