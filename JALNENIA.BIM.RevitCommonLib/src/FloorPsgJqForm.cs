/*
 * Form whose controls are built by the designer part. Its Load handler does nothing, and
 * checkBox_TX is public so callers can read it.
 */
using System;
using System.Windows;

namespace JALNENIA.BIM.RevitCommonLib
{
    public partial class FloorPsgJqForm : RevitToolFormBase
    {
        public FloorPsgJqForm()
        {
            InitializeComponent();
        }
        private void FloorPsgJqForm_Load(object sender, EventArgs e)
        {

        }
    }
}
