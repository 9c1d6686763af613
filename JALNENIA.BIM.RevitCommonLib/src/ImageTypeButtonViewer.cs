using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// The types of the family chosen in an ImageTypeLoadControl's list; selecting one selects it in the list.
    /// </summary>
    public class ImageTypeButtonViewer
    {
        private readonly ComboBox m_list;

        public ImageTypeButtonViewer(ComboBox list)
        {
            m_list = list;
        }

        public List<ImageTypeButtonViewerItem> Items
        {
            get
            {
                // With no selection, or a selection of another type, selected is null and the list
                // is empty. Each read builds new wrappers.
                ImageGroupComboBoxItem selected = m_list.SelectedItem as ImageGroupComboBoxItem;
                return m_list.Items.Cast<ImageGroupComboBoxItem>()
                    .Where(i => selected != null && i.FamilyGroupItemName == selected.FamilyGroupItemName)
                    .Select(i => new ImageTypeButtonViewerItem(i)).ToList();
            }
        }

        public List<object> SelectedItems
        {
            // Only the first element is used. It must be an ImageTypeButtonViewerItem, and an
            // empty list throws.
            set { m_list.SelectedItem = ((ImageTypeButtonViewerItem)value[0]).Item; }
        }
    }

    public class ImageTypeButtonViewerItem
    {
        public ImageGroupComboBoxItem Item { get; private set; }

        public string FamilySymbolName { get { return Item.Text; } }

        public ImageTypeButtonViewerItem(ImageGroupComboBoxItem item)
        {
            Item = item;
        }
    }
}
