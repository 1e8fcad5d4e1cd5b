using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FileDialogExtenders;
using MonetData.Enum;
using MonetEngine.Controller;
using MonetData.Struct;

namespace PAShell.WinForms
{
    public class ExportGraphicDialog : FileDialogControlBase
    {
        private List<Monet_export_format_info> _listExportFormatInfo;
        private List<Monet_export_format_info> ListExportFormatInfo 
        {
            get 
            {
                if (_listExportFormatInfo == null)
                {
                    _listExportFormatInfo = ObjectController.GetExportFormatInfo();
                }
                return _listExportFormatInfo;
            }
        }

        private int SelectedFlterIndex { get; set; }

        public int Type
        {
            get
            {
                int lRet = 0;
                Monet_export_format_info flterInfo = ListExportFormatInfo[SelectedFlterIndex];

                bool enable = this.cbxSubType.Items.Count > 0;
                if (enable)
                {
                    Monet_export_sub_format_info[] arraySubInfo
                        = flterInfo.ArraySubformatInfo;

                    lRet = (int)arraySubInfo[cbxSubType.SelectedIndex].lFileType;
                }
                else
                {
                    lRet = (int)flterInfo.lFileType;
                }

                return lRet;
            }
        }

        public int BitsPerPixel
        {
            get
            {
                return (int)(ListExportFormatInfo[SelectedFlterIndex].lBitsPerPixel);
            }
        }

        public int QFactor
        {
            get 
            {
                return this.trackQuality.Maximum 
                    - this.trackQuality.Value
                    + this.trackQuality.Minimum;
            }
        }

        public ExportGraphicDialog()
        {
            InitializeComponent();

            //default filter
            this.SelectedFlterIndex = 0;
        }

        private void ExportGraphicDialog_Load(object sender, EventArgs e)
        {
            //为了刷新默认的
            ExportGraphicDialog_FilterChanged(null, 1);
        }

        private void ExportGraphicDialog_FilterChanged(
            IWin32Window sender, int index)
        {
            this.cbxSubType.Items.Clear();

            List<Monet_export_format_info> listExportFormatInfo
                = ListExportFormatInfo;

            int max = listExportFormatInfo.Count;
            index--; //从外部index-1了
            if (index >= 0 && index < max)
            {
                Monet_export_sub_format_info[] arraySubInfo
                    = listExportFormatInfo[index].ArraySubformatInfo;

                if (arraySubInfo.Length > 0)
                {
                    foreach (Monet_export_sub_format_info subInfo in arraySubInfo)
                    {
                        this.cbxSubType.Items.Add(subInfo.SubFilter);
                        this.cbxSubType.SelectedIndex = 0;
                    }
                    this.cbxSubType.Enabled = true;
                }
                else
                {
                    this.cbxSubType.Enabled = false;
                }

                SelectedFlterIndex = index;
            }

            bool enable = SelectedFlterIndex == 0 || SelectedFlterIndex == 1;
            this.trackQuality.Enabled = enable;
            this.groupBox1.Enabled = enable;
            this.label1.Enabled = enable;
            this.label2.Enabled = enable;
            this.label3.Enabled = enable;
            this.label4.Enabled = enable;
        }

        private void ExportGraphicDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            int nHelpDoc = 260;
            Win32Helpers.ShowContextHelp(this.Handle, nHelpDoc);
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbxSubType = new System.Windows.Forms.ComboBox();
            this.trackQuality = new System.Windows.Forms.TrackBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.trackQuality)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbxSubType
            // 
            this.cbxSubType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSubType.FormattingEnabled = true;
            this.cbxSubType.Location = new System.Drawing.Point(217, 1);
            this.cbxSubType.Name = "cbxSubType";
            this.cbxSubType.Size = new System.Drawing.Size(237, 21);
            this.cbxSubType.TabIndex = 0;
            // 
            // trackQuality
            // 
            this.trackQuality.Location = new System.Drawing.Point(38, 18);
            this.trackQuality.Maximum = 255;
            this.trackQuality.Minimum = 2;
            this.trackQuality.Name = "trackQuality";
            this.trackQuality.Size = new System.Drawing.Size(257, 45);
            this.trackQuality.TabIndex = 1;
            this.trackQuality.TickFrequency = 51;
            this.trackQuality.Value = 255;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.trackQuality);
            this.groupBox1.Location = new System.Drawing.Point(123, 28);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 77);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Image Quality";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(267, 54);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Largest file";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Smallest file";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(301, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "High";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Low";
            // 
            // ExportGraphicDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbxSubType);
            this.Name = "ExportGraphicDialog";
            this.Size = new System.Drawing.Size(576, 115);
            this.EventFilterChanged += new FileDialogExtenders.FileDialogControlBase.FilterChangedEventHandler(this.ExportGraphicDialog_FilterChanged);
            this.Load += new System.EventHandler(this.ExportGraphicDialog_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ExportGraphicDialog_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.trackQuality)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox cbxSubType;
        private System.Windows.Forms.TrackBar trackQuality;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
