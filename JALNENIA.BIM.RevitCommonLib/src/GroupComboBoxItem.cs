/*
 * List entry for GroupComboBox holding a text, a separate display text, a group index, a mark
 * flag, a color and a tag object. By default an item has GroupIndex -1, is unmarked and is
 * Transparent.
 */
using Autodesk.Revit.UI;
using System.Drawing;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class GroupComboBoxItem
    {
        private Color forecolor = Color.Transparent;
        private bool mark = false;
        private int groupindex = -1;
        private object tag;
        private string text;
        private string displayText=null;
        public GroupComboBoxItem()
        {
        }

        public GroupComboBoxItem(string Text)
        {
            this.Text = Text;
        }

        public GroupComboBoxItem(string Text, int GroupIndex)
        {
            this.Text = Text;
            this.GroupIndex = GroupIndex;
        }

        public GroupComboBoxItem(string Text, int GroupIndex, bool Mark)
        {
            this.Text = Text;
            this.GroupIndex = GroupIndex;
            this.Mark = Mark;
        }

        public GroupComboBoxItem(string Text, int GroupIndex, bool Mark, Color ForeColor, object Tag)
        {
            this.Text = Text;
            this.GroupIndex = GroupIndex;
            this.Mark = Mark;
            this.ForeColor = ForeColor;
            this.Tag = Tag;
        }

        public Color ForeColor
        {
            get { return forecolor; }
            set { forecolor = value; }
        }

        public int GroupIndex
        {
            get { return groupindex; }
            set { groupindex = value; }
        }

        public bool Mark
        {
            get { return mark; }
            set { mark = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string Text {
            get { return text; }
            set {
                // The first Text assigned also becomes the display text, and later Text changes
                // leave it alone; for example, Text "A" then Text "B" gives DisplayText "A".
                // Setting DisplayText after Text overrides it, as the grid cell does.
                if (displayText == null)
                    displayText = value;
                text = value; }
        }

        public string DisplayText
        {
            // A null display text falls back to Text.
            get { return displayText??text; }
            set { displayText = value; }
        }

        public override string ToString()
        {
            // ComboBox uses this string for its default drawing and for FindString.
            return displayText??text;
        }
    }
}
