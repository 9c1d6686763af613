/*
 * A WinForms base form that is shown as an owned window of the host process's main window, either
 * modeless or modal. The modeless Revit-child path also hooks the application's DocumentClosing
 * event, so the form closes with any document. The form can remember named controls and key/value
 * pairs through a ControlMemory. That object is created on first use and is loaded in OnLoad and
 * saved in OnClosing only if it already exists by then. Hooks on every child control switch the
 * cursor and raise MouseOut when the pointer leaves the form's bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class RevitToolFormBase : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raised from the MouseLeave hooks that SetMouseEvents adds, and only when the pointer is
        /// on or outside the form's outer edge.
        /// </summary>
        public event System.EventHandler MouseOut;
        /// <summary>
        /// Read once, when the class is first used, and shared by every form of this type as the
        /// owner for each Show and ShowDialog call here.
        /// </summary>
        private static readonly WindowWrapper revitMain = new WindowWrapper(
            System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);

        public bool IsEscNeedAfterClosing
        {
            get
            {
                return m_isEscNeed;
            }
            set
            {
                m_isEscNeed = value;
            }
        }

        /// <summary>
        /// Setting any value also clears the hidden flag that Hide sets.
        /// </summary>
        public bool IsNoError
        {
            get
            {
                return m_isNoError;
            }
            set
            {
                m_isNoError = value;
                m_isHidden = false;
            }
        }

        public bool Xevent { get => xevent; set => xevent = value; }

        // FIELDS

        private bool m_isEscNeed = false;
        private bool m_isNoError = true;
        private bool m_isHidden = false;
        private bool xevent = false;

        public RevitToolFormBase() : base()
        {
            InitializeComponent();

            FormClosing += (_sender, _e) =>
            {
            };
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "RevitToolFormBase";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Matches the EventHandler signature, so it can be attached directly to a button's Click
        /// or another event; derived forms may override it.
        /// </summary>
        protected virtual void CloseForm(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Attaches the closing hook before showing. With sizable false, the form gets a fixed
        /// dialog border and no icon or taskbar entry.
        /// </summary>
        private void ShowAsRevitChild(UIDocument uidoc, bool sizable)
        {
            IWin32Window window = revitMain;

            // make dialog is child of revit
            SetClosingAction(uidoc);

            if (sizable == false)
            {
                SetAsFixedWithIcon();
            }

            Show(window);
        }

        /// <summary>
        /// Uses the active UIDocument, so the form closes when any document of that application
        /// closes.
        /// </summary>
        public void ShowAsRevitChild(ExternalCommandData cmdData, bool sizable = false)
        {
            SetFormLocation(cmdData);
            ShowAsRevitChild(cmdData.Application.ActiveUIDocument, sizable);
        }

        /// <summary>
        /// Shows the form passed in, not the instance the call is made on; the ref is never
        /// reassigned.
        /// </summary>
        public void ShowAsRevitChild(ExternalCommandData cmdData, bool sizable, ref RevitToolFormBase form)
        {
            form.ShowAsRevitChild(cmdData, sizable);
        }

        /// <summary>
        /// Modal path: passing null means no DocumentClosing hook is attached.
        /// </summary>
        public DialogResult ShowDialogAsRevitChild(bool sizeable = false)
        {
            IWin32Window window = revitMain;
            SetClosingAction(null);

            if (!sizeable)
            {
                SetAsFixedWithIcon();
            }
            return ShowDialog(window);
        }

        /// <summary>
        /// Unlike ShowDialogAsRevitChild, it never changes the border style.
        /// </summary>
        public DialogResult ShowDialogAsRevitChildDialog()
        {
            // make dialogResult work properly
            DialogResult = DialogResult.OK;
            IWin32Window window = revitMain;
            SetClosingAction(null);
            return ShowDialog(window);
        }

        public DialogResult ShowDialogAsRevitChild(ExternalCommandData cmdData, bool sizeable = false)
        {
            SetFormLocation(cmdData);
            return ShowDialogAsRevitChild(sizeable);
        }

        /// <summary>
        /// A new method, not an override, so only calls made through a RevitToolFormBase reference
        /// set the hidden flag.
        /// </summary>
        public new void Hide()
        {
            base.Hide();
            m_isHidden = true;
        }

        /// <summary>
        /// Re-shows the form owned by the host window; it does not clear m_isHidden.
        /// </summary>
        public void ShowBack()
        {
            Show();
        }

        /// <summary>
        /// Calls made through a plain Form reference reach the base Show, which has no owner.
        /// </summary>
        public new void Show()
        {
            IWin32Window window = revitMain;
            Show(window);
        }

        public new void Show(IWin32Window owner)
        {
            base.Show(owner);
        }

        /// <summary>
        /// true gives a sizable border with icon and taskbar entry; false gives a fixed dialog with
        /// neither.
        /// </summary>
        public void SetAsFixedWithIcon(bool sizeable)
        {
            if (sizeable)
            {
                FormBorderStyle = FormBorderStyle.Sizable;
                ShowIcon = true;
                ShowInTaskbar = true;
            }
            else
            {
                FormBorderStyle = FormBorderStyle.FixedDialog;
                ShowIcon = false;
                ShowInTaskbar = false;
            }
        }

        public void SetAsFixedWithIcon()
        {
            SetAsFixedWithIcon(false);
        }

        private void SetFormLocation(ExternalCommandData cmdData)
        {
        }

        public event System.EventHandler AfterEsc;

        /// <summary>
        /// Only calls to this method raise AfterEsc. The handler is copied into a local so that one
        /// removed in between cannot cause a null call.
        /// </summary>
        public virtual void OnAfterEsc(EventArgs e)
        {
            var handler = AfterEsc;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        // set the close function if revit is closed
        private void SetClosingAction(UIDocument uidoc)
        {
            // The handler is on the application, so closing any document closes this form, not
            // only the one passed in. It is removed again when the form closes.
            if (uidoc != null)
            {
                uidoc.Application.Application.DocumentClosing += DocClosing;
                // The lambda captures uidoc, so it unsubscribes from the same application. Without
                // it, the application would keep calling DocClosing on a closed form.
                FormClosed += (sender, e) => uidoc.Application.Application.DocumentClosing -= DocClosing;
            }
        }

        /// <summary>
        /// Closes the form for every DocumentClosing, whichever document is closing.
        /// </summary>
        private void DocClosing(object sender, DocumentClosingEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Recurses depth-first through the controls present at call time; controls added later get
        /// no hooks.
        /// </summary>
        private void SetMouseEvents(Control control)
        {
            foreach (Control ctl in control.Controls)
            {
                SetMouseEvents(ctl);
                ctl.MouseEnter += new EventHandler((sender, e) =>
                {
                    Cursor = Cursors.Hand;
                });

                ctl.MouseLeave += new EventHandler((sender, e) =>
                {
                    Cursor = Cursors.Default;

                    // MousePosition is in screen coordinates, as is the Location of a top-level
                    // form. Example: Location (100,100), Size 300×200, pointer at X 400 gives 400
                    // >= 400, which counts as outside. Moving between children inside the form
                    // raises nothing.
                    System.Drawing.Point p = Control.MousePosition;
                    if (p.X <= this.Location.X || p.X >= this.Location.X + this.Size.Width || p.Y <= this.Location.Y || p.Y >= this.Location.Y + this.Size.Height)
                    {
                        if (MouseOut != null)
                        {
                            MouseOut(this, EventArgs.Empty);
                        }
                    }
                });
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Remembered controls get their saved values back before the Load handlers run.
            _conMem?.LoadControlStates();
            // Runs before base.OnLoad, so controls that Load handlers create get no mouse hooks.
            SetMouseEvents(this);
            base.OnLoad(e);
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing handlers run first and may cancel, but the control states are saved even
            // when e.Cancel is set.
            base.OnClosing(e);
            _conMem?.SaveControlStates();
        }

        private ControlMemory _conMem;
        /// <summary>
        /// Created on first access using ConMemPath as it is at that moment, so set ConMemPath
        /// before any Remember, Save or Load call.
        /// </summary>
        private ControlMemory ConMem { get { return _conMem ?? (_conMem = new ControlMemory(this, ConMemPath)); } }
        public string ConMemPath;

        public void RememberControl(Control control)
        {
            // The name is the key: unnamed controls are skipped, and a second control with the
            // same name replaces the first.
            if (control.Name != "")
            {
                ConMem._memory[control.Name] = control;
            }
        }

        public void RememberControl(params Control[] controls)
        {
            foreach (var control in controls)
            {
                RememberControl(control);
            }
        }

        /// <summary>
        /// The value is stored as its ToString() text; a null reference-type value throws
        /// NullReferenceException.
        /// </summary>
        public void SaveKeyValue<T>(string key, T value)
        {
            ConMem.SaveKeyValue(key, value.ToString());
        }

        public void SaveKeyValue(Dictionary<string, string> keyValueMap)
        {
            foreach (var item in keyValueMap)
            {
                SaveKeyValue(item.Key, item.Value);
            }
        }

        public string LoadValueByKey(string key)
        {
            return ConMem.LoadValueByKey(key);
        }

        /// <summary>
        /// dict.Add throws ArgumentException if keys holds the same key twice.
        /// </summary>
        public Dictionary<string, string> LoadValueByKey(params string[] keys)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (string key in keys)
            {
                string value = LoadValueByKey(key);
                dict.Add(key, value);
            }

            return dict;
        }

        public void SaveImageTypeLoadControlState(string guid, string famName, string famSymbolName)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Stored as one value, for example "Doors|Single", which LoadImageTypeLoadControlState
            // splits again.
            dict.Add(guid, String.Concat(famName, "|", famSymbolName));
            SaveKeyValue(dict);
        }

        public void LoadImageTypeLoadControlState(ImageTypeLoadControl imgTypeControl, string guid)
        {
            // Returns quietly at each missing step: no saved value, no '|', no matching group, no
            // symbols, or no matching symbol.
            string loadInfo = LoadValueByKey(guid);

            if (String.IsNullOrEmpty(loadInfo))
            {
                return;
            }

            String[] splitINfo = loadInfo.Split('|');
            // A value without '|' splits into one part; parts beyond the second are ignored.
            if (splitINfo.Length < 2)
            {
                return;
            }
            String famNam = splitINfo[0];
            String famSymbol = splitINfo[1];

            // Cast throws InvalidCastException if any combo item is not an ImageGroupComboBoxItem.
            var itemGroup = imgTypeControl.ListComboBox.Items.Cast<ImageGroupComboBoxItem>().FirstOrDefault(item => item.FamilyGroupItemName == famNam);

            if (itemGroup == null)
            {
                return;
            }

            imgTypeControl.ListComboBox.SelectedItem = itemGroup;

            //check family symbol

            if (imgTypeControl.ListButtonViewer.Items.Count == 0)
                return;

            // Searched only after the group is selected, in whatever ListButtonViewer holds at
            // that point.
            var symbolItem = imgTypeControl.ListButtonViewer.Items.Cast<ImageTypeButtonViewerItem>().FirstOrDefault(item => item.FamilySymbolName == famSymbol);

            if (symbolItem == null)
            {
                return;
            }

            // Replaces any current selection with this single symbol.
            imgTypeControl.ListButtonViewer.SelectedItems = new List<object>(1) { symbolItem };
        }
    }
}
