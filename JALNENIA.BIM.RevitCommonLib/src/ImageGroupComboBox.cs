/*
 * Owner-drawn drop-down list of ImageGroupComboBoxItem entries, each drawn on a 20-pixel row as a
 * bracketed number, an image from ImageList and the item's text in bold or regular. Items with
 * ImageIndex -1 get no image and are skipped with a Down key when selected. The drop-down widens
 * to fit the longest text.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class ImageGroupComboBox : ComboBox
    {
        private ImageList imgs = new ImageList();
        public ImageGroupComboBox() : base()
        {
            // InitializeComponent sets ItemHeight to 12 first; the lines below then fix the style
            // and raise it to 20.
            InitializeComponent();
            DropDownStyle = ComboBoxStyle.DropDownList;
            // Variable owner drawing makes the control call OnMeasureItem for each item.
            DrawMode = DrawMode.OwnerDrawVariable;
            ItemHeight = 20;
        }

        public ImageList ImageList
        {
            set { imgs = value; }
            get { return imgs; }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }
            var size = new Size(0, e.Font.Height - 2);
            var back = new Rectangle(e.Bounds.Location, size);
            var imageback = new Rectangle(new Point(e.Bounds.Location.X + 22, e.Bounds.Location.Y), size);
            var text = new Rectangle(new Point(back.Location.X + 46, back.Location.Y), size);
            if (IsHandleCreated)
            {
                try
                {
                    using (SolidBrush backBrush = new SolidBrush(e.BackColor))
                    {
                        e.Graphics.DrawString(" ", Font, backBrush, back);
                        e.Graphics.DrawString(" ", Font, backBrush, imageback);
                    }
                }
                catch { }
                var item = (ImageGroupComboBoxItem)Items[e.Index];
                switch(item.ImageIndex)
                {
                    default:
                        // The label is ImageIndex plus 1: -1 shows "[0]" and index 0 shows "[1]".
                        e.Graphics.DrawString("[" + (item.ImageIndex+1).ToString() + "]", Font, Brushes.Gray, back);
                        break;
                }
                // ImageIndex must lie within the ImageList; the image is drawn at its own size, 22
                // pixels in.
                if (item.ImageIndex > -1)
                {
                    e.Graphics.DrawImageUnscaled(imgs.Images[item.ImageIndex], imageback.Location);
                }
                // Text starts 46 pixels in and uses the item's ForeColor, which defaults to
                // Transparent unless set.
                using (Font itemFont = new Font(Font.FontFamily,Font.Size ,item.Bold?FontStyle.Bold:FontStyle.Regular))
                using (SolidBrush itemBrush = new SolidBrush(item.ForeColor))
                {
                    e.Graphics.DrawString(item.Text, itemFont, itemBrush, text);
                }
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Every row is reported as DropDownWidth wide and 20 pixels high.
            e.ItemWidth = DropDownWidth;
            e.ItemHeight = 20;
        }

        protected override void OnDropDown(EventArgs e)
        {
            var maxwidth = 0;
            using (Graphics graphics = base.CreateGraphics())
            foreach (object o in Items)
            {
                maxwidth = Math.Max(maxwidth, graphics.MeasureString(((ImageGroupComboBoxItem)o).Text, Font).ToSize().Width);
            }
            // Example: a widest text of 150 pixels gives a 210-pixel list.
            DropDownWidth = maxwidth + 60;
            base.OnDropDown(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedItem != null)
            {
                ImageGroupComboBoxItem item = SelectedItem as ImageGroupComboBoxItem;
                // Entries without an image act as headers, and the Down key moves the selection on
                // to the next item.
                if (item.ImageIndex == -1)
                {
                    SendKeys.Send("{Down}");
                }
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ImageGroupComboBox
            // 
            this.ItemHeight = 12;
            this.ResumeLayout(false);

        }
    }
}
