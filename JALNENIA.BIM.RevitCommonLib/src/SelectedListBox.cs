/*
 * A two-list picker control. Every object is wrapped once in an Item whose Selected flag decides
 * its side: left for false, right for true. Buttons, double-clicks and the public Add/Remove
 * methods only flip flags, then BindDatasToList rebuilds both lists from the single master list,
 * so each side keeps the order of DataObjects. Only the user actions raise ItemAddedOrRemoved,
 * carrying the moved objects. Resizing recomputes the layout of the lists and buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    [DefaultEvent("ItemAddedOrRemoved")]
    public partial class SelectedListBox : UserControl
    {
        public SelectedListBox()
        {
            InitializeComponent();

            lstLeft.DisplayMember = "Text";
            lstRight.DisplayMember = "Text";

            // Starts empty, so the getters and Clear methods work before DataObjects is set.
            m_items = new List<Item>();
        }

        #region Public Properties

        /// <summary>
        /// DefaultValue only guides the designer; the real start width is the 132 set in the
        /// designer. The setter re-runs the layout.
        /// </summary>
        [DefaultValue(66)]
        public int ButtonWidth
        {
            set
            {
                pnlButtons.Width = value;
                OnSizeChanged(EventArgs.Empty);
            }
            get
            {
                return pnlButtons.Width;
            }
        }

        [DefaultValue(70)]
        public int ButtonVertialDistance
        {
            set
            {
                // Positions are stacked from value. With value 70 and 23-pixel buttons, the
                // buttons land at 70, 70+23+10 = 103, and 103+23+10+20 = 156. The getter reports
                // only btnAdd's Y.
                btnAdd.Location = new System.Drawing.Point(
                    btnAdd.Location.X, value);
                btnAddAll.Location = new System.Drawing.Point(
                    btnAddAll.Location.X, value + btnAdd.Height + 10);
                btnRemove.Location = new System.Drawing.Point(
                    btnRemove.Location.X, value + btnAdd.Height + 10 + btnAddAll.Height + 10 + 20);
            }
            get
            {
                return btnAdd.Location.Y;
            }
        }
        public IList<object> DataObjects
        {
            set
            {
                // Wraps each object as unselected, dropping any earlier selection; a null value
                // throws ArgumentNullException.
                m_items = value.Select(v => new Item(v, false)).ToList();

                BindDatasToList();
            }

            get
            {
                return m_items.Select(i => i.Object).ToList();
            }
        }

        public IList<object> SelectedItems
        {
            // A new list on each call, in master order rather than the order items were added.
            get { return m_items.Where(i => i.Selected).Select(i => i.Object).ToList(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The predicate is tested on every item, including ones already on the right. The lists
        /// are rebound even if nothing changed, and no event is raised.
        /// </summary>
        public void AddWhere(Predicate<object> predicate)
        {
            foreach (Item item in m_items.Where(i => predicate(i.Object)))
            {
                item.Selected = true;
            }

            //bind the new selected item to right listbox
            BindDatasToList();
        }

        public void RemoveWhere(Predicate<object> predicate)
        {
            foreach (Item item in m_items.Where(i => predicate(i.Object)))
            {
                item.Selected = false;
            }

            // bind the removed item to left listbox
            BindDatasToList();
        }

        /// <summary>
        /// Empties both lists without raising ItemAddedOrRemoved.
        /// </summary>
        public void ClearItems()
        {
            m_items.Clear();
            BindDatasToList();
        }

        public void ClearSelectedItems()
        {
            foreach (Item item in m_items)
            {
                item.Selected = false;
            }
            BindDatasToList();
        }

        #endregion

        #region Overriders

        /// <summary>
        /// The two lists share the control's width beside the button panel, half each. With 810
        /// and a 132 panel, each list becomes (810 − 132) / 2 = 339.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            int totalWidth = Width;

            // Integer truncation gives the odd pixel to the right list: 811 wide with a 132 panel
            // gives 339 on the left and 340 on the right.
            lstLeft.Width = (int)((totalWidth - pnlButtons.Width) / 2.0);
            pnlButtons.Left = lstLeft.Right;
            lstRight.Left = pnlButtons.Right;
            lstRight.Width = totalWidth - lstRight.Left;

            // Centres each button horizontally in the panel.
            btnAdd.Left = (pnlButtons.Width - btnAdd.Width) / 2;
            btnAddAll.Left = (pnlButtons.Width - btnAddAll.Width) / 2;
            btnRemove.Left = (pnlButtons.Width - btnRemove.Width) / 2;

            // Every column takes the control's full height.
            lstLeft.Height = pnlButtons.Height = lstRight.Height = Height;
        }

        #endregion

        #region Event Handlers

        public event EventHandler<ItemAddedOrRemovedEventArgs> ItemAddedOrRemoved;

        protected virtual void OnItemAddedOrRemoved(ItemAddedOrRemovedEventArgs e)
        {
            // make a copy to be thread safe
            var handler = ItemAddedOrRemoved;

            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// add selected item to right listbox
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Snapshots the picked Items before AddWhere rebinds the list and replaces its
            // contents.
            var items = lstLeft.SelectedItems.OfType<Item>().ToList();

            var list = items.Select(v => v.Object).ToList();
            // Contains uses Equals, so every master entry equal to a picked object moves,
            // duplicates included.
            AddWhere(list.Contains);

            OnItemAddedOrRemoved(new ItemAddedOrRemovedEventArgs(list, true));
        }

        /// <summary>
        /// add all items to right listbox
        /// </summary>
        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Collected before AddWhere, so the event lists only the objects that actually moved;
            // it may be empty, yet the event is still raised.
            var list = m_items.Where(i => i.Selected == false).Select(i => i.Object).ToList();
            AddWhere(item => true);

            OnItemAddedOrRemoved(new ItemAddedOrRemovedEventArgs(list, true));
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            var items = lstRight.SelectedItems.OfType<Item>().ToList();

            var list = items.Select(v => v.Object).ToList();
            RemoveWhere(list.Contains);

            OnItemAddedOrRemoved(new ItemAddedOrRemovedEventArgs(list, false));

            // After a removal, the first remaining right-hand item is left selected.
            if (lstRight.Items.Count > 0)
            {
                lstRight.SelectedItem = lstRight.Items[0];
            }
        }

        private void lstLeft_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The button is enabled only while the list has a selection.
            btnAdd.Enabled = lstLeft.SelectedItems.Count > 0;
        }

        private void lstRight_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = lstRight.SelectedItems.Count > 0;
        }

        // renew the binding in the listboxes
        private void BindDatasToList(bool? flag = null)
        {
            // Both DataSources are new lists filtered from m_items, so each side follows master
            // order.
            lstLeft.DataSource = m_items.Where(i => i.Selected == false).ToList();
            lstRight.DataSource = m_items.Where(i => i.Selected == true).ToList();
        }

        #endregion

        #region Private Fileds

        private IList<Item> m_items;

        #endregion

        #region hide functions

        /// <summary>
        /// Same as the &gt; button; a double-click with nothing selected still raises the event
        /// with an empty list.
        /// </summary>
        private void lstLeft_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var items = lstLeft.SelectedItems.OfType<Item>().ToList();

            var list = items.Select(v => v.Object).ToList();
            AddWhere(list.Contains);

            OnItemAddedOrRemoved(new ItemAddedOrRemovedEventArgs(list, true));
        }

        /// <summary>
        /// Same as the &lt; button, but without reselecting the first remaining item.
        /// </summary>
        private void lstRight_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var items = lstRight.SelectedItems.OfType<Item>().ToList();

            var list = items.Select(v => v.Object).ToList();
            RemoveWhere(list.Contains);

            OnItemAddedOrRemoved(new ItemAddedOrRemovedEventArgs(list, false));
        }

        class Item
        {
            public Item(object obj, bool selected)
            {
                // The selected argument goes to Flag, not Selected, so every new Item starts on
                // the left.
                Flag = selected;
                Object = obj;
            }

            public object Object { get; set; }

            public bool Selected { get; set; }

            public bool Flag { get; set; }

            /// <summary>
            /// FamilySymbol is tested before Element because FamilySymbol derives from Element.
            /// Example output: "Door : 900 x 2100". Any other object gives null.
            /// </summary>
            public override string ToString()
            {
                if (Object is Type)
                {
                    return ((Type)Object).Name;
                }
                if (Object is FamilySymbol)
                {
                    FamilySymbol famSym = (FamilySymbol)Object;
                    return famSym.Family.Name + " : " + famSym.Name;
                }
                if (Object is Element)
                {
                    return ((Element)Object).Name;
                }
                return null;
            }
        }

        #endregion
    }
}
