/*
 * Owner-drawn combo box that also serves as a DataGridView editing control, drawing each
 * GroupComboBoxItem as a small glyph chosen by its GroupIndex, followed by its display text.
 * GroupIndex 0 items are drawn as header lines, the listed indexes get fixed symbols, and all
 * other indexes get a check or a bullet. Items are filled by SetItems from families, or by
 * Rebuild, which regroups ElementType entries under headers using a key selector set beforehand.
 * Choosing an item marks the grid cell dirty. Choosing an ungrouped item (GroupIndex -1) moves the
 * selection on with a Down key and, inside a FittingForm, also sets the next row's combo box.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class GroupComboBox : ComboBox, IDataGridViewEditingControl
    {
        /// <summary>
        /// Horizontal offset in pixels added before the text and the second blank area; 0 by
        /// default.
        /// </summary>
        private int leftShrink;

        public GroupComboBox()
            : base()
        {
        }
        public int LeftShrink
        {
            set { leftShrink = value; }
            get { return leftShrink; }
        }

        /// <summary>
        /// Raised only when the owner gives the control an owner-draw DrawMode, which this class
        /// does not set itself; every item must be a GroupComboBoxItem.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }
            // The rectangles share a zero width and a height of the font height less 2; they
            // differ only in left edge: back sits at the row's left, while imageback and text are
            // shifted by leftShrink.
            var size = new Size(0, e.Font.Height - 2);
            var back = new Rectangle(e.Bounds.Location, size);
            var imageback = new Rectangle(new Point(e.Bounds.Location.X + leftShrink, e.Bounds.Location.Y), size);

            var item = (GroupComboBoxItem)Items[e.Index];
            int systemWidth = 0;
            // Items matching either literal get 40 more pixels between glyph and text; for
            // example, with leftShrink 20 the text starts 60 pixels from the row's left.
            if (item.Text == "系统标高")//半层标高的段落问题，特殊处理
            {
                systemWidth = 40;
            }
            else if (item.Text == "系统轴网")
            {
                systemWidth = 40;
            }
            if (item.Text != null && (item.Text.Contains("系统标高_") || item.Text.Contains("系统标高")))//半层标高的段落问题，特殊处理
            {
                systemWidth = 40;
            }
            var text = new Rectangle(new Point(back.Location.X + leftShrink + systemWidth, back.Location.Y), size);

            if (IsHandleCreated)
            {
                try
                {
                    // Blank strings are drawn in the back color over the glyph and offset areas;
                    // drawing failures here are ignored.
                    e.Graphics.DrawString(" ", Font, new SolidBrush(e.BackColor), back);
                    e.Graphics.DrawString(" ", Font, new SolidBrush(e.BackColor), imageback);
                }
                catch { }
                bool isSelect = false;
                // GroupIndex picks the glyph: each listed value gets a fixed symbol and color, and
                // the text then follows in the event's ForeColor.
                switch (item.GroupIndex)
                {
                    // A header is drawn as the text between rule characters across a very wide
                    // rectangle, and the method returns without drawing DisplayText.
                    case 0:
                        e.Graphics.DrawString("━━━━━━━━━ " + item.Text + " ≡≡≡≡≡≡≡≡≡", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), new Rectangle(back.Location, new Size(999999, back.Height)));
                        return;
                    case 1:
                        e.Graphics.DrawString("平面视图", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 2:
                        e.Graphics.DrawString("天花板视图", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 8:
                        e.Graphics.DrawString("1≡", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 10:
                        e.Graphics.DrawString("♂", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 14:
                        e.Graphics.DrawString("ʍ", Font, new SolidBrush(Color.Green), back);
                        break;
                    case 22: //-1011000   Group
                        e.Graphics.DrawString("☏", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 23: //-2008044   ReferencePlane
                        e.Graphics.DrawString("┿", Font, new SolidBrush(Color.Green), back);
                        break;
                    case 39: //-2000813   section
                        e.Graphics.DrawString("➤✈", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 41: //elevation
                        e.Graphics.DrawString("➤ ➤", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 60: //wall type
                        e.Graphics.DrawString("%", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 63: //ceiling type
                        e.Graphics.DrawString(" ⊹ ", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 431:  //结构框架类型  
                        e.Graphics.DrawString("Γ", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 432:  //结构柱类型
                        e.Graphics.DrawString("_|_ ", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 439:  //structural foundation类型
                        e.Graphics.DrawString("⊥ ⊥ ", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 30:  //structural graph类型
                        e.Graphics.DrawString("﹉", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 17179880:
                        e.Graphics.DrawString(" 1✪", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 17179882: //grid type
                        e.Graphics.DrawString(" ≡ | ", Font, new SolidBrush(Color.Black), back);
                        break;
                    case 17179884://views type 3d?
                        e.Graphics.DrawString("<>", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case 60021://pitchtrips
                        e.Graphics.DrawString("╱", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 60023://floortype
                        e.Graphics.DrawString("▱", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case 60024://roof type
                        e.Graphics.DrawString("∨", Font, new SolidBrush(Color.Gray), back);
                        break;
                    case (int)BuiltInCategory.OST_Sheets:
                        e.Graphics.DrawString("ʗ", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;
                    case (int)BuiltInCategory.OST_Views:
                        e.Graphics.DrawString("眼", Font, new SolidBrush(Color.FromArgb(0, 122, 204)), back);
                        break;

                    // Ungrouped indexes, including the default -1, get a white check when the
                    // state equals exactly Focus plus Selected (an equality test, so any extra
                    // flag fails it), a CadetBlue check for marked items, or otherwise a bullet.
                    default:
                        if (e.State == (DrawItemState.Focus | DrawItemState.Selected))
                        {
                            isSelect = true;
                            e.Graphics.DrawString("√", Font, new SolidBrush(Color.White), back);
                        }
                        else if (item.Mark)
                        {
                            isSelect = true;
                            e.Graphics.DrawString("√", Font, new SolidBrush(Color.CadetBlue), back);
                        }
                        else
                        {
                            isSelect = false;
                            e.Graphics.DrawString("●", Font, new SolidBrush(e.ForeColor), back);
                        }
                        break;
                }
                // Checked rows draw DisplayText in white when focused and selected, otherwise in
                // gray; all other rows use the event's ForeColor.
                if (isSelect)
                {
                    e.Graphics.DrawString(item.DisplayText, Font, new SolidBrush(e.State == (DrawItemState.Focus | DrawItemState.Selected) ? Color.White : Color.Gray), text);
                }
                else
                {
                    e.Graphics.DrawString(item.DisplayText, Font, new SolidBrush(e.ForeColor), text);
                }
            }
        }

        /// <summary>
        /// Sets the list width to the widest DisplayText plus 60 pixels before opening; for
        /// example, a widest entry of 140 pixels gives 200. Every item must be a GroupComboBoxItem.
        /// </summary>
        protected override void OnDropDown(EventArgs e)
        {
            var maxwidth = 0;
            using (Graphics graphics = base.CreateGraphics())
            foreach (object o in Items)
            {
                maxwidth = Math.Max(maxwidth, graphics.MeasureString(((GroupComboBoxItem)o).DisplayText, Font).ToSize().Width);
            }
            DropDownWidth = maxwidth + 60;
            base.OnDropDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Flagging the change and marking the cell dirty lets the grid commit the new choice.
            EditingControlValueChanged = true;
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
            if (SelectedItem != null)
            {
                GroupComboBoxItem item = ((GroupComboBoxItem)SelectedItem);
                // GroupIndex -1 is the item default, used by items built without a group, such as
                // the "bothfamilies" entry.
                if (item.GroupIndex == -1)
                {
                    if (FindForm() is TitleFittingHelper.FittingForm)
                    {

                        var dsource = new List<GroupComboBox>();
                        // Collects the GroupComboBox held as the value of column 2 in every row,
                        // so that this control's row can be found by reference.
                        foreach (DataGridViewRow row in (FindForm() as TitleFittingHelper.FittingForm).dataGridView1.Rows)
                        {
                            dsource.Add((GroupComboBox)row.Cells[2].Value);
                        }

                        var index = dsource.IndexOf(this);
                        // In the next row's combo box: if its first item is also ungrouped, select
                        // the first item whose shown text starts with that item's Text; otherwise
                        // select index 1. On the last row, or on any failure, the exception is
                        // swallowed.
                        try
                        {
                            var currentItem = ((GroupComboBoxItem)(dsource[index + 1]).Items[0]);
                            if (currentItem.GroupIndex == -1)
                            {
                                (dsource[index + 1]).SelectedIndex = (dsource[index + 1]).FindString(currentItem.Text);
                            }
                            else (dsource[index + 1]).SelectedIndex = 1;
                        }
                        catch { }
                    }
                    // A Down key press moves the selection off the ungrouped item to the next one.
                    SendKeys.Send("{Down}");
                }
            }
        }

        #region IDataGridViewEditingControl

        public DataGridView EditingControlDataGridView { get; set; }

        /// <summary>
        /// A non-string value sets the text to null.
        /// </summary>
        public object EditingControlFormattedValue
        {
            get { return Text; }
            set { Text = value as string; }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        /// <summary>
        /// Up, Down and Enter always stay with the combo box; other keys stay with it only when the
        /// grid does not claim them.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Enter || !dataGridViewWantsInputKey;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        #endregion

        /// <summary>
        /// Key function used by Rebuild; it must be set through SetGroupKeySelector before Rebuild
        /// runs, since GroupBy rejects a null selector.
        /// </summary>
        private Func<ElementType, string> m_groupKeySelector;

        public void SetGroupKeySelector(Func<ElementType, string> keySelector)
        {
            m_groupKeySelector = keySelector;
        }

        /// <summary>
        /// Puts the listed types under one header item (GroupIndex 0) per group key, each type as an
        /// item holding it in Tag and grouped by its category.
        /// </summary>
        public void Rebuild()
        {
            // Only ElementType items survive; anything else is lost at the Clear below. Groups
            // keep the order of each key's first appearance. A second call finds no ElementType
            // items and leaves the list empty.
            var types = Items.OfType<ElementType>().ToList();
            Items.Clear();
            foreach (var group in types.GroupBy(m_groupKeySelector))
            {
                Items.Add(new GroupComboBoxItem(group.Key, 0));
                foreach (var type in group)
                {
                    // Each type item holds the type in Tag, is unmarked and black, and needs a
                    // non-null Category.
                    Items.Add(new GroupComboBoxItem(type.Name, type.Category.Id.IntegerValue, false, Color.Black, type));
                }
            }
        }

        /// <summary>
        /// Appends to the existing items without clearing them.
        /// </summary>
        public void SetItems(List<Family> families, bool isNull)
        {
            foreach (var i in families)
            {
                // Families with no category are skipped.
                if (i.Category != null)
                    switch ((BuiltInCategory)i.Category.Id.IntegerValue)
                    {
                        // Families other than generic models are black; Tag wraps the family in a
                        // FittingFamily.
                        default:
                            var comboBoxItem = new GroupComboBoxItem()
                            {
                                Text = i.Name,
                                DisplayText=i.Name,
                                ForeColor = Color.Black,
                                GroupIndex = i.Category.Id.IntegerValue,
                                Tag = new FittingFamily(i)
                            };
                            Items.Add(comboBoxItem);
                            break;
                        // Generic models are red unless any one of their symbols is active.
                        case BuiltInCategory.OST_GenericModel:
                            var comboBoxItem1 = new GroupComboBoxItem()
                            {
                                Text = i.Name,
                                DisplayText=i.Name,
                                GroupIndex = (int)BuiltInCategory.OST_GenericModel,
                                ForeColor = Color.Red,
                                Tag = new FittingFamily(i)
                            };
                            foreach (ElementId symbolId in i.GetFamilySymbolIds())
                            {
                                if (((FamilySymbol)i.Document.GetElement(symbolId)).IsActive)
                                {
                                    comboBoxItem1.ForeColor = Color.Black;
                                }
                            }
                            Items.Add(comboBoxItem1);
                            break;

                    }
            }
            // When isNull is false, the first item is selected, which runs OnSelectedIndexChanged;
            // the list must then hold at least one item.
            if (!isNull)
            {
                SelectedIndex = 0;
            }
        }
    }
}
