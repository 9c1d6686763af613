using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    /// <summary>
    /// DefaultEvent makes the designer wire up the Click event declared below. That event hides the
    /// inherited Control.Click and passes the index of the inner button that was pressed.
    /// </summary>
    [DefaultEvent("Click")]
    public class ImageListButton : UserControl
    {
        /// <summary>
        /// Square inner button that remembers its position in the row. It is docked left, so its
        /// height follows the control's height rather than the size given here.
        /// </summary>
        private class ImgButton : Button
        {
            public int Index { get; set; }
            public ImgButton(FlatStyle style, int size, int index)
                : base()
            {
                this.FlatStyle = style;
                this.Width = size;
                this.Height = size;
                this.Dock = DockStyle.Left;
                this.Index = index;
                this.RightToLeft = RightToLeft.No;
            }
        }

        // Fields, starting at the declared defaults, which the designer does not write out
        private int m_buttonCount = 4;
        private int m_buttonSize = 32;
        private int m_buttonDistance;
        private FlatStyle m_style = FlatStyle.Popup;
        private ImageList m_imageList;
        private string[] m_tips;
        /// <summary>
        /// 存放ImageButton的内部按钮
        /// </summary>
        private List<ImgButton> m_buttonList;
        #region Event
        private System.ComponentModel.IContainer components;
        private ToolTip tips;
        /// <summary>
        /// Static, so every ImageListButton uses the same highlight colour.
        /// </summary>
        private static Color SELECTED_COLOR = Color.LightGreen;
        // The event
        public event EventHandler<ImageListButtonEventArgs> Click;
        #endregion

        #region public property
        /// <summary>
        /// Gets or sets how much buttons to draw at minimum 4
        /// </summary>
        [DefaultValue(4)]
        public int ButtonCount
        {
            get { return m_buttonCount; }
            set
            {
                // Values below 4 are clamped to 4, so the row never has fewer than four buttons.
                if (value < 4)
                    m_buttonCount = 4;
                else
                    m_buttonCount = value;
                // Resizing raises OnSizeChanged, which also rebuilds the buttons. The explicit
                // rebuild covers the case where the size does not change.
                SetControlSize();
                SetButtons();
            }
        }

        /// <summary>
        /// Gets a button by the passed index
        /// </summary>
        public Button this[int index]
        {
            // Throws outside 0..ButtonCount-1. The list stays empty until a setter or a resize has
            // built the buttons.
            get { return this.m_buttonList[index]; }
        }

        /// <summary>
        /// Gets or sets the distance between each button in the group, at minimum 4
        /// </summary>
        [DefaultValue(0)]
        public int ButtonDistance
        {
            get { return m_buttonDistance; }
            set
            {
                // Values below 4 are clamped to 4, even though the declared default is 0.
                if (value < 4)
                    m_buttonDistance = 4;
                else
                    m_buttonDistance = value;

                SetButtons();
            }
        }

        /// <summary>
        /// Gets or sets the size of each button in the group at minimum 14
        /// </summary>
        [DefaultValue(32)]
        public int ButtonSize
        {
            get { return m_buttonSize; }
            set
            {
                // Values below 14 are clamped to 14.
                if (value < 14)
                    m_buttonSize = 14;
                else
                    m_buttonSize = value;
                SetControlSize();
                SetButtons();
            }
        }

        /// <summary>
        /// Gets or sets the style form buttons, which button animationstyle should be used
        /// </summary>
        [DefaultValue(FlatStyle.Popup)]
        public FlatStyle Style
        {
            get { return m_style; }
            set
            {
                m_style = value;
                SetButtons();
            }
        }

        /// <summary>
        /// Gets or sets the image list used to assign the images
        /// </summary>
        public ImageList ImageList
        {
            get { return m_imageList; }
            set
            {
                // Setting this does not rebuild the buttons. The images appear on the next rebuild
                // from a count, size, distance, style or resize change. The same holds for Tips.
                m_imageList = value;
            }
        }

        /// <summary>
        ///  Gets or sets the list of tips used to deacribe the buttons
        /// </summary>
        public string[] Tips
        {
            get { return m_tips; }
            set
            {
                m_tips = value;
            }
        }
        #endregion

        #region constructor
        public ImageListButton()
        {
            this.m_buttonList = new List<ImgButton>(32);
            InitializeComponent();
        }
        #endregion

        #region public method
        /// <summary>
        ///     The Method fills the buttoncontrol and adds the images,tags
        /// </summary>
        private void SetButtons()
        {
            // Every rebuild disposes all inner buttons and creates new ones, so references taken
            // from the indexer go stale.
            foreach (ImgButton oldButton in m_buttonList)
            {
                tips.SetToolTip(oldButton, null);
                oldButton.Dispose();
            }
            this.Controls.Clear();
            m_buttonList.Clear();
            // A distance of 0 (the field's initial value) is treated as 4.
            if (m_buttonDistance == 0)
                m_buttonDistance = 4;
            for (int i = 0; i < m_buttonCount; i++)
            {
                // Button width is size minus distance: 32 - 4 gives 28 px buttons. That leaves 4
                // px per button unused in the control's width.
                ImgButton button = new ImgButton(m_style, m_buttonSize - m_buttonDistance, i);
                // The button is declared inside the loop, so each handler captures its own button
                // and reports its own Index.
                button.Click += (sender, e) =>
                {
                    this.OnClick(new ImageListButtonEventArgs(button.Index, button));
                };              
                // Images and tips are matched by position. Buttons past the end of either list get
                // no image or no tip.
                if (m_imageList != null && m_imageList.Images.Count > i)
                    button.Image = m_imageList.Images[i];
                if (m_tips != null && m_tips.Length > i)
                    tips.SetToolTip(button, m_tips[i]);
                this.Controls.Add(button);
                m_buttonList.Add(button);
            }
        }

        /// <summary>
        /// currentIndex must be within the built buttons. All highlights are cleared first, so at
        /// most one button is highlighted.
        /// </summary>
        public void SetButtonColor(int currentIndex)
        {
            foreach (var btn in m_buttonList)
            {
                btn.BackColor = System.Drawing.Color.Empty;
            }
            m_buttonList[currentIndex].BackColor = SELECTED_COLOR;
        }

        private void SetControlSize()
        {
            // Width is count times full size, e.g. 4 x 32 = 128.
            this.Width = m_buttonCount * this.m_buttonSize;
            this.Height = this.m_buttonSize;
        }
        #endregion

        #region overrid method
        protected virtual void OnClick(ImageListButtonEventArgs e)
        {
            if (this.Click != null)
            {
                Click(this, e);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Height can only raise the button size, never lower it. Any resize rebuilds every
            // button.
            if (this.Height > m_buttonSize)
            {
                m_buttonSize = this.Height;
            }
            SetButtons();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private  void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tips = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ImageListButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImageListButton";
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// ImageListButton Click事件的参数
    /// </summary>
    public class ImageListButtonEventArgs : EventArgs
    {
        /// <summary>
        /// 获取被点击的InnerButton索引
        /// </summary>
        public int Index { get; private set; }
        /// <summary>
        /// 获取被点击的InnerButton
        /// </summary>
        public Button InnerButton { get; private set; }

        public ImageListButtonEventArgs(int index, Button button)
            : base()
        {
            this.Index = index;
            this.InnerButton = button;
        }
    }
}
