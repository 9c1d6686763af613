/*
 * Modal dialog that lists view names and reports the chosen one. A double-click, the OK button or
 * Enter closes it with DialogResult.OK. Cancel or Escape closes it with DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace JALNENIA.BIM.RevitCommonLib
{
    sealed class PickViewPlanForm : RevitToolFormBase
    {
        #region 公开属性
        /// <summary>
        /// 获取当前选中的ViewName
        /// </summary>
        public string PickedViewName { get { return (string)lstViewPlan.SelectedValue; } }
        #endregion

        #region 构造函数
        /// <summary>
        /// Only the map's keys are used, and names containing 详图 are left out. The list is a copy
        /// taken here, so later changes to the map do not appear.
        /// </summary>
        public PickViewPlanForm(Dictionary<string, Autodesk.Revit.DB.View> viewMap)
        {
            InitializeComponent();
            // 选中所有视图名
            lstViewPlan.DataSource = new BindingSource(viewMap.Keys.Where(k => !k.Contains("详图")).ToList(), null);
            
            lstViewPlan.DoubleClick += new EventHandler(lstViewPlan_DoubleClick);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// A double-click anywhere in the list box counts, so the dialog can return OK while
        /// PickedViewName is null because nothing is selected.
        /// </summary>
        private void lstViewPlan_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion

        #region Windows窗体设计生成的代码
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lstViewPlan = new System.Windows.Forms.ListBox();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSure = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "请选择目标视图：";
            // 
            // lstViewPlan
            // 
            this.lstViewPlan.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lstViewPlan.FormattingEnabled = true;
            this.lstViewPlan.ItemHeight = 14;
            this.lstViewPlan.Location = new System.Drawing.Point(15, 42);
            this.lstViewPlan.Name = "lstViewPlan";
            this.lstViewPlan.Size = new System.Drawing.Size(272, 256);
            this.lstViewPlan.TabIndex = 1;
            // 
            // btnCancle
            // 
            this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancle.Location = new System.Drawing.Point(202, 320);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(85, 26);
            this.btnCancle.TabIndex = 3;
            this.btnCancle.Text = "取消";
            this.btnCancle.UseVisualStyleBackColor = true;
            // 
            // btnSure
            // 
            this.btnSure.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSure.Location = new System.Drawing.Point(111, 320);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new System.Drawing.Size(85, 26);
            this.btnSure.TabIndex = 4;
            this.btnSure.Text = "确定";
            this.btnSure.UseVisualStyleBackColor = true;
            // 
            // PickViewPlanForm
            // 
            this.AcceptButton = this.btnSure;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancle;
            this.ClientSize = new System.Drawing.Size(300, 344);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.lstViewPlan);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PickViewPlanForm";
            this.Text = "选择视图";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region 窗体控件

        private System.ComponentModel.IContainer components;

        private Label label1;
        private ListBox lstViewPlan;
        private Button btnCancle;
        private Button btnSure;

        #endregion




    }
}
