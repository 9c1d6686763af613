/*
 * Exercises the shared WinForms controls of the Revit library against documents filled through the
 * test base. These cover control memory saved to XML per form name, type pickers that list family
 * symbols by category or by rule, and a grid combo cell. They also cover grid context menus, a
 * two-list picker, the progress window and button strip, a self-widening combo box and the plan
 * view picker. Dialog tests do their work in Load or Shown handlers, because ShowDialog blocks
 * until the form closes. Non-public members are reached through reflection or small subclasses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using JALNENIA.BIM.RevitCommonLib;
using Xunit;
using View = Autodesk.Revit.DB.View;

namespace RevitCommonLib.Tests
{
    public class ControlTests : TempFolderTest
    {
        /// <summary>
        /// Adds a family of the given category and one symbol of it, then returns the symbol;
        /// further symbols join the same family through its Family.
        /// </summary>
        FamilySymbol Symbol(string family, string name, BuiltInCategory category = BuiltInCategory.OST_Doors)
        {
            var fam = h.Doc.Add(new Family { Name = family, Category = new Category(category) });
            return h.Add(new FamilySymbol { Name = name, Family = fam }, category);
        }

        class ToolForm : RevitToolFormBase
        {
            public readonly TextBox Box = new TextBox { Name = "txtHeight" };
            /// <summary>
            /// Memory is kept per form Name, so both instances use the same name and path to share
            /// it.
            /// </summary>
            public ToolForm(string path) { Name = "ToolForm"; ConMemPath = path; Controls.Add(Box); RememberControl(Box); }
        }

        [Fact]
        public void ToolFormRemembersControlTextAndKeyValuesAcrossInstances()
        {
            string path = Path.Combine(dir, "ControlMemory", "memory.xml");
            using (var first = new ToolForm(path))
            {
                // The text is never saved explicitly, so the form has to store it by itself before
                // the second instance reads it.
                first.Load += (s, e) => { first.Box.Text = "3000"; first.SaveKeyValue("offset", 12.5); first.Close(); };
                first.ShowDialog();
            }
            // Placed far off screen so the dialog does not appear over the desktop.
            using (var second = new ToolForm(path) { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(5000, 5000) })
            {
                string loaded = null;
                int mouseOut = 0;
                second.MouseOut += (s, e) => mouseOut++;
                second.Shown += (s, e) =>
                {
                    // Read in Shown, after the form has restored the remembered values.
                    loaded = second.Box.Text;
                    // OnMouseLeave is protected, so reflection raises it on the text box; the
                    // form's MouseOut is expected to fire once as a result.
                    typeof(Control).GetMethod("OnMouseLeave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(second.Box, new object[] { EventArgs.Empty });
                    second.Close();
                };
                second.ShowDialog();
                Assert.Equal("3000", loaded);
                Assert.Equal(1, mouseOut);
                // The double 12.5 comes back as a string, and an unknown key gives an empty
                // string.
                Assert.Equal("12.5", second.LoadValueByKey("offset"));
                Assert.Equal("", second.LoadValueByKey("missing"));
            }
        }

        [Fact]
        public void ControlMemorySavesGroupBoxChildrenAndKeysForItsForm()
        {
            string path = Path.Combine(dir, "m.xml");
            Func<(Form, GroupBox, CheckBox)> make = () =>
            {
                var form = new Form { Name = "Opts" };
                var group = new GroupBox { Name = "grp" };
                var check = new CheckBox { Name = "chk" };
                group.Controls.Add(check);
                form.Controls.Add(group);
                return (form, group, check);
            };
            var (f1, g1, c1) = make();
            var memory = new ControlMemory(f1, path);
            // Remembering the group also covers the check box inside it.
            memory.RememberControl(g1);
            c1.Text = "saved";
            memory.SaveKeyValue(new Dictionary<string, string> { { "a", "1" }, { "b", "2" } });
            memory.SaveControlStates();

            var (f2, g2, c2) = make();
            // New controls with the same names get the saved text, so matching is by name.
            var again = new ControlMemory(f2, path);
            again.RememberControl(g2);
            again.LoadControlStates();
            Assert.Equal("saved", c2.Text);
            // Several keys give a dictionary in request order, with an empty string for the
            // missing c.
            Assert.Equal(new[] { "1", "2", "" }, again.LoadValueByKey("a", "b", "c").Values);
            // Entries belong to the saving form's name, so a form named Other finds nothing in the
            // same file.
            Assert.Equal("", new ControlMemory(new Form { Name = "Other" }, path).LoadValueByKey("a"));
        }

        [Fact]
        public void TypeLoadControlListsTypesUnderTheirFamilyAndReturnsTheChosenOne()
        {
            var d2 = Symbol("DoorB", "D2");
            var d1 = Symbol("DoorA", "D1");
            var d1b = h.Add(new FamilySymbol { Name = "D1b", Family = d1.Family }, BuiltInCategory.OST_Doors);
            Symbol("Window", "W1", BuiltInCategory.OST_Windows);
            var control = new TypeLoadControl();
            // Only door symbols are listed.
            control.InitializeData(h.UiApp, BuiltInCategory.OST_Doors, "none.rfa");

            var box = Ui.Field<GroupComboBox>(control, "gcmbSymbol");
            var items = box.Items.Cast<GroupComboBoxItem>().ToList();
            // Families are sorted by name with their symbols under each; the family header item
            // has GroupIndex 0.
            Assert.Equal(new[] { "DoorA", "D1", "D1b", "DoorB", "D2" }, items.Select(i => i.Text));
            Assert.Equal(0, items[0].GroupIndex);
            int changed = 0;
            box.SelectedIndexChanged += (s, e) => changed++;
            // Index 2 is D1b; setting it raises SelectedIndexChanged once.
            box.SelectedIndex = 2;
            Assert.Same(d1b, control.GetSelectedType());
            Assert.Equal(1, changed);
            // Resizing places btnLoad 2 px to the right of the combo box.
            control.Width = 300;
            Assert.Equal(box.Right + 2, Ui.Find<Button>(control, "btnLoad").Left);
        }

        [Fact]
        public void TypeLoadControlLoadsTheFamilyFileAndListsItsType()
        {
            string rfa = Path.Combine(dir, "柱.rfa");
            // An empty file is enough for the load path to exist.
            File.WriteAllText(rfa, "");
            var control = new TypeLoadControl();
            control.InitializeData(h.UiApp, BuiltInCategory.OST_Doors, rfa);
            // Loads one family; the second control points at a file that does not exist, so its
            // click adds nothing and the count stays at one.
            Ui.Find<Button>(control, "btnLoad").PerformClick();
            Assert.Single(new FilteredElementCollector(h.Doc).OfClass(typeof(Family)));
            var missing = new TypeLoadControl();
            missing.InitializeData(h.UiApp, BuiltInCategory.OST_Doors, Path.Combine(dir, "无.rfa"));
            Ui.Find<Button>(missing, "btnLoad").PerformClick();
            Assert.Single(new FilteredElementCollector(h.Doc).OfClass(typeof(Family)));
        }

        [Fact]
        public void ImageTypeLoadControlListsByCategoryOrRulesAndReportsTheSelection()
        {
            var d1 = Symbol("单扇门", "D1");
            var w1 = Symbol("窗", "W1", BuiltInCategory.OST_Windows);
            var w2 = h.Add(new FamilySymbol { Name = "W2", Family = w1.Family }, BuiltInCategory.OST_Windows);
            var control = new ImageTypeLoadControl();
            // Filtering by door category leaves out both window symbols.
            control.InitializeData(h.Doc, BuiltInCategory.OST_Doors);
            Assert.Equal(new[] { d1 }, control.Items.Select(i => i.Tag));

            var byRule = new ImageTypeLoadControl();
            // The rule is given each type and keeps names starting with W, whatever their family.
            byRule.InitializeData(h.UiApp, t => t.Name.StartsWith("W"), "");
            Assert.Equal(new[] { "W1", "W2" }, byRule.Items.Select(i => i.Text));
            ElementType reported = null;
            byRule.SelectedTypeChanged += (s, e) => reported = e.ElementType;
            // Selecting the last item raises SelectedTypeChanged with its type.
            byRule.SetCurrentItem(byRule.Items.Last());
            Assert.Same(w2, reported);
            Assert.Same(w2, byRule.GetSelectedType());
        }

        class ImageForm : RevitToolFormBase { public ImageForm(string path) { Name = "ImageForm"; ConMemPath = path; } }

        [Fact]
        public void ToolFormSelectsARememberedFamilyAndSymbolAgain()
        {
            Symbol("单扇门", "D1");
            var d2 = Symbol("双扇门", "D2");
            var d3 = h.Add(new FamilySymbol { Name = "D3", Family = d2.Family }, BuiltInCategory.OST_Doors);
            var control = new ImageTypeLoadControl();
            control.InitializeData(h.Doc, BuiltInCategory.OST_Doors);
            var form = new ImageForm(Path.Combine(dir, "img.xml"));
            // Saved under guid1 by family and symbol name; loading that key into the control
            // selects D3 of 双扇门.
            form.SaveImageTypeLoadControlState("guid1", "双扇门", "D3");
            form.LoadImageTypeLoadControlState(control, "guid1");
            Assert.Same(d3, control.GetSelectedType());
        }

        [Fact]
        public void ComboCellEditsWithAGroupComboBoxListingTheRowsFamilies()
        {
            var fam = Symbol("门A", "门A").Family;
            var generic = Symbol("箱门A", "门A", BuiltInCategory.OST_GenericModel);
            // The generic symbol is marked active.
            generic.IsActive = true;
            var form = new Form();
            var grid = new DataGridView { Dock = DockStyle.Fill };
            grid.Columns.Add("typename", "typename");
            grid.Columns.Add("fams", "fams");
            grid.Columns.Add(new DataGridViewColumn(new DataGridViewComboBoxExCell()) { Name = "new" });
            form.Controls.Add(grid);
            grid.Rows.Add("门A", null, null);
            // The fams cell's Tag supplies the families that the editor lists for this row.
            grid.Rows[0].Cells["fams"].Tag = new List<Family> { fam, generic.Family };
            GroupComboBox editor = null;
            string text = null;
            int errors = 0;
            grid.DataError += (s, e) => errors++;
            form.Shown += (s, e) =>
            {
                // Editing needs the form to be shown, so it is driven from Shown.
                grid.CurrentCell = grid.Rows[0].Cells["new"];
                grid.BeginEdit(false);
                editor = grid.EditingControl as GroupComboBox;
                text = editor.Text;
                editor.SelectedIndex = 1;
                grid.EndEdit();
                form.Close();
            };
            form.ShowDialog();
            Assert.NotNull(editor);
            var items = editor.Items.Cast<GroupComboBoxItem>().ToList();
            // The first two texts equal the family names with the row's typename 门A removed; the
            // third is a fixed extra entry.
            Assert.Equal(new[] { "", "箱", "批量替换相同类型族" }, items.Select(i => i.Text));
            Assert.Equal(System.Drawing.Color.Black, items[1].ForeColor);
            // The text shown when editing starts ends with [1].
            Assert.Equal("[1]", text.Substring(text.Length - 3));
            Assert.Equal(0, errors);
            // Committing stores the Family object as the cell value, while the cell displays its
            // full name.
            Assert.Same(generic.Family, grid.Rows[0].Cells["new"].Value);
            Assert.Equal("箱门A", grid.Rows[0].Cells["new"].FormattedValue);
        }

        [Fact]
        public void GroupComboBoxInTheFittingFormAdvancesTheNextRowsBox()
        {
            var form = new TitleFittingHelper.FittingForm();
            form.dataGridView1.Columns.Add("a", "a");
            form.dataGridView1.Columns.Add("b", "b");
            form.dataGridView1.Columns.Add("c", "c");
            var boxes = Enumerable.Range(0, 3).Select(i => new GroupComboBox()).ToList();
            foreach (var box in boxes)
            {
                box.Items.AddRange(new object[] { new GroupComboBoxItem("门", 0), new GroupComboBoxItem("M1", 5), new GroupComboBoxItem("无", -1) });
                form.dataGridView1.Rows.Add("", "", box);
            }
            // Only boxes[1] is placed on the form.
            form.Controls.Add(boxes[1]);
            // Choosing index 2 in row 1 sets row 2's box to 1 and leaves row 0's box unselected at
            // -1.
            boxes[1].SelectedIndex = 2;
            Assert.Equal(new[] { -1, 2, 1 }, boxes.Select(b => b.SelectedIndex));
        }

        class HookGrid : LzDataGridView
        {
            public readonly List<string> Calls = new List<string>();
            protected override void AddClick() => Calls.Add("Add");
            protected override void CutClick() => Calls.Add("Cut");
            protected override void CopyClick() => Calls.Add("Copy");
            protected override void StickClick() => Calls.Add("Stick");
            protected override void DeleteClick() => Calls.Add("Delete");
        }

        class HookLevelGrid : LzDataGridViewLevel
        {
            public readonly List<string> Calls = new List<string>();
            protected override void CutClick() => Calls.Add("Cut");
            protected override void StickClick() => Calls.Add("Stick");
            /// <summary>
            /// HaveNullValue is private and takes no parameters, so it is invoked through
            /// reflection.
            /// </summary>
            public bool Empty() => (bool)typeof(LzDataGridViewLevel).GetMethod("HaveNullValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[0], null).Invoke(this, null);
        }

        [Fact]
        public void GridMenuButtonsReachTheirHooks()
        {
            var grid = new HookGrid();
            // Each menu item clicks through to one hook, in menu order.
            foreach (ToolStripItem item in grid.Strip.Items) item.PerformClick();
            Assert.Equal(new[] { "Add", "Cut", "Copy", "Stick", "Delete" }, grid.Calls);

            var level = new HookLevelGrid();
            foreach (ToolStripItem item in level.Strip.Items) item.PerformClick();
            Assert.Equal(new[] { "Cut", "Stick" }, level.Calls);
            level.Columns.Add("Level_Description", "d");
            level.Rows.Add("F1");
            Assert.False(level.Empty());
            // A row with an empty Level_Description makes HaveNullValue true.
            level.Rows.Add("");
            Assert.True(level.Empty());
        }

        [Fact]
        public void SelectedListBoxMovesItemsAndReportsThem()
        {
            var box = new SelectedListBox { DataObjects = new List<object> { "a", "b", "c" } };
            var events = new List<ItemAddedOrRemovedEventArgs>();
            box.ItemAddedOrRemoved += (s, e) => events.Add(e);
            // Adding all raises one event, with IsAdded set and all three objects.
            Ui.Find<Button>(box, "btnAddAll").PerformClick();
            Assert.Equal(new object[] { "a", "b", "c" }, box.SelectedItems);
            // RemoveWhere removes the selected items that match and raises no event, so events
            // still holds a single entry.
            box.RemoveWhere(o => (string)o != "b");
            Assert.Equal(new object[] { "b" }, box.SelectedItems);
            Assert.True(events.Single().IsAdded);
            Assert.Equal(3, events[0].Objects.Count);

            box.Size = new System.Drawing.Size(400, 200);
            box.ButtonWidth = 60;
            var panel = Ui.Find<Panel>(box, "pnlButtons");
            // (400 − 60) / 2 = 170 per list: the left list spans 0 to 170, the button panel 170 to
            // 230, and the right list starts at 230 with width 170.
            Assert.Equal(new[] { 170, 170, 230, 170 }, new[] { Ui.Find<ListBox>(box, "lstLeft").Width, panel.Left, Ui.Find<ListBox>(box, "lstRight").Left, Ui.Find<ListBox>(box, "lstRight").Width });
            Assert.Same(panel, Ui.Find<Button>(box, "btnAdd").Parent);
        }

        [Fact]
        public void ProgressWindowShowsMessagesBetweenStartAndStop()
        {
            ProgressBarForm.Start();
            ProgressBarForm.ShowMessage("读取中");
            // m_instance is the static window that Start creates and Stop clears.
            var window = Ui.Field<ProgressBarForm>(typeof(ProgressBarForm), "m_instance");
            Assert.True(window.IsStarted);
            Assert.Equal("读取中", Ui.Field<Label>(window, "lbMessage").Text);
            ProgressBarForm.Stop();
            Assert.Null(Ui.Field<ProgressBarForm>(typeof(ProgressBarForm), "m_instance"));
        }

        [Fact]
        public void ImageListButtonReportsTheClickedIndexAndHighlightsOne()
        {
            var buttons = new ImageListButton { ButtonSize = 32, ButtonCount = 2 };
            // With ButtonSize 32, setting ButtonCount to 2 reads back as 4.
            Assert.Equal(4, buttons.ButtonCount);
            int clicked = -1;
            // This Click is the control's own event and carries the clicked button's Index.
            buttons.Click += (s, e) => clicked = e.Index;
            buttons[2].PerformClick();
            Assert.Equal(2, clicked);
            buttons.SetButtonColor(2);
            // Highlighting button 1 removes the highlight from button 2.
            buttons.SetButtonColor(1);
            Assert.Equal(System.Drawing.Color.LightGreen, buttons[1].BackColor);
            Assert.NotEqual(System.Drawing.Color.LightGreen, buttons[2].BackColor);
            // A fresh control of width 100 has at least four buttons, in Popup style.
            Assert.Equal(FlatStyle.Popup, new ImageListButton { Width = 100 }[3].FlatStyle);
        }

        /// <summary>
        /// Exposes the protected OnDropDown so the test can open the list without showing it.
        /// </summary>
        class OpeningCombo : AutoSizeComboBox { public void Open() => OnDropDown(EventArgs.Empty); }

        [Fact]
        public void AutoSizeComboBoxWidensToTheLongestTableRow()
        {
            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("短");
            table.Rows.Add(new string('长', 60));
            var form = new Form();
            var combo = new OpeningCombo { DropDownWidth = 10 };
            form.Controls.Add(combo);
            combo.DataSource = table;
            combo.DisplayMember = "Name";
            // Opening with a 60-character row widens DropDownWidth past 100.
            combo.Open();
            Assert.True(combo.DropDownWidth > 100);
            var plain = new OpeningCombo { DropDownWidth = 10 };
            // Without a data source, the width that was set is kept.
            plain.Open();
            Assert.Equal(10, plain.DropDownWidth);
        }

        [Fact]
        public void PickViewPlanFormListsPlansButNotDetailViews()
        {
            var views = new Dictionary<string, View> { { "F1", new View() }, { "详图 1", new View() }, { "F2", new View() } };
            // PickViewPlanForm is looked up by name and built through reflection with the views
            // dictionary as its constructor argument.
            var type = typeof(RevitToolFormBase).Assembly.GetType("JALNENIA.BIM.RevitCommonLib.PickViewPlanForm");
            using (var form = (Form)Activator.CreateInstance(type, views))
            {
                var list = Ui.Find<ListBox>(form, "lstViewPlan");
                form.Shown += (s, e) => { list.SelectedIndex = 1; form.Close(); };
                form.ShowDialog();
                // The 详图 1 entry is left out, and the others keep their order.
                Assert.Equal(new[] { "F1", "F2" }, list.Items.Cast<string>());
                // PickedViewName gives the selected entry's name, F2 at index 1.
                Assert.Equal("F2", type.GetProperty("PickedViewName").GetValue(form));
            }
        }
    }
}
