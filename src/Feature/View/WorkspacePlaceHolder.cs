/*
 * WinForms control that fills its parent and paints a radial gradient, running from the workspace
 * start colour at the centre to the end colour at the edges. The gradient is shaped by an ellipse
 * sized to contain the whole control, so the gradient reaches every corner.
 */
using System.Windows.Forms;
using System.Drawing;
using PAShell.PASystem;
using System.Drawing.Drawing2D;
using System;
using System.Windows.Media;

namespace PAShell.Feature.View
{
    public class WorkspacePlaceHolder : UserControl
    {    
        private System.ComponentModel.IContainer components = null;

        public WorkspacePlaceHolder()
            : base()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // WorkspacePlaceHolder
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "WorkspacePlaceHolder";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WorkspacePlaceHolder_Paint);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Zero width or height skips painting; it also keeps centerX nonzero for the division in
        /// ratio.
        /// </summary>
        private void WorkspacePlaceHolder_Paint(object sender, PaintEventArgs e)
        {
            Point pt = new Point(Size);
            if (pt.X > 0 && pt.Y > 0)
            {
                var gp = e.Graphics;
                GraphicsPath gpath = new GraphicsPath();
                {
                    // The ellipse, centred on the control with semi-axes length and
                    // longEdgeLength, always contains the corners, touching them on a square
                    // control before the 30-pixel inflate. For 400 by 200: centre (200,100), ratio
                    // 50, longEdgeLength about 206.2, length about 412.3, so the rectangle is
                    // (-212,-106,824,412), inflated to (-242,-136,884,472).
                    double centerX = pt.X / 2.0;
                    double centerY = pt.Y / 2.0;
                    double ratio = centerY * centerY / centerX;
                    double longEdgeLength = System.Math.Sqrt(centerX * centerX + ratio * ratio);
                    double length = centerX * longEdgeLength / centerY;
                    Rectangle rect = new Rectangle((int)(centerX - length), (int)(centerY-longEdgeLength), (int)length *2, (int)longEdgeLength *2);
                    rect.Inflate(30, 30);
                    gpath.AddEllipse(rect);
                }
                PathGradientBrush pgb = new PathGradientBrush(gpath);
                // Integer division, so an odd size such as 401 puts the centre at 200.
                pgb.CenterPoint = new System.Drawing.PointF(pt.X / 2, pt.Y/2);

                System.Windows.Media.Color startColor = Shell.WorkspaceGradientStartColor;
                System.Windows.Media.Color endColor = Shell.WorkspaceGradientEndColor;
                // Search current assembly configuration from AssemblyInfo.cs : AssemblyConfiguration
                string strConfig = ConfigReader.AssemblyConfiguration;
                // The "PE" configuration paints both ends white, giving a plain white background.
                if (strConfig == "PE")
                {
                    startColor = System.Windows.Media.Color.FromRgb(255,255,255);
                    endColor = System.Windows.Media.Color.FromRgb(255,255,255);
                }
                // Only RGB is copied, so the gradient is always opaque whatever alpha the shell
                // colours carry.
                System.Drawing.Color clr1 = System.Drawing.Color.FromArgb(startColor.R, startColor.G, startColor.B);
                System.Drawing.Color clr2 = System.Drawing.Color.FromArgb(endColor.R, endColor.G, endColor.B);
                pgb.CenterColor = clr1;
                pgb.SurroundColors = new[] { clr2};
                gp.SetClip(this.ClientRectangle);

                gp.FillRectangle(pgb, this.ClientRectangle);
                pgb.Dispose();
                gpath.Dispose();
            }

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
   }
}
