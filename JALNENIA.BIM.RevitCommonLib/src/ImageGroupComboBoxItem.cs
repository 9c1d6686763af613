/*
 * List entry for ImageGroupComboBox with a text, an image index (-1 by default, meaning no image),
 * a bold flag, a color, a tag and a family group name. UpText records the first non-empty text.
 */
using Autodesk.Revit.UI;
using System.Drawing;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class ImageGroupComboBoxItem
    {
        private Color forecolor = Color.Transparent;
        private bool bold = false;
        private int imageindex = -1;
        private object tag;
        private string text;
        private string uptext;

        public ImageGroupComboBoxItem() { }

        /// <summary>
        /// A type as a list item: its name in black, the control's first image, the type in Tag, its
        /// family as group.
        /// </summary>
        public static explicit operator ImageGroupComboBoxItem(Autodesk.Revit.DB.ElementType type)
        {
            // ImageIndex 0 makes the control draw the first image of its ImageList, so that list
            // must not be empty.
            return new ImageGroupComboBoxItem { Text = type.Name, ForeColor = Color.Black, ImageIndex = 0, Tag = type, FamilyGroupItemName = type.FamilyName };
        }

        public string FamilyGroupItemName { get; set; }

        public Color ForeColor
        {
            get { return forecolor; }
            set { forecolor = value; }
        }

        public int ImageIndex
        {
            get { return imageindex; }
            set { imageindex = value; }
        }

        public bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string Text {
            get { return text; }
            // UpText takes the first non-empty Text and keeps it; for example, Text "A" then "B"
            // leaves UpText "A" unless UpText is first set to empty or null.
            set { if (string.IsNullOrEmpty(uptext)) { uptext = value; } text = value; }
        }

        public string UpText
        {
            get { return uptext; }
            set { uptext = value; }
        }
    }
}
