/*
 * Shows the OEM logo and program name on a black 640x480 screen. Clicks on the panel, the picture
 * or either label all go to one handler, which passes this panel as sender to the delegate given
 * at construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    /// <summary>
    /// The start screen: the OEM logo and the program name. A click anywhere on it runs the
    /// delegate it was given (the "add connection" job).
    /// </summary>
    public class Panel_Splash : MiddleClass
    {
        protected Click _click;

        public override bool IsType(string id)
        {
            if (string.Compare(id, "Panel_Splash") == 0)
                return true;

            return false;
        }

        public Panel_Splash(Click click)
        {
            InitializeComponent();

            _click = click;
            // Set after InitializeComponent, replacing the designer's ".." placeholder text.
            pictureBox1.Image = OEM_Info.OEM.Logo;
            label1.Text = OEM_Info.OEM.ProgramName;
        }

        private void Splash_Click(object sender, EventArgs e)
        {
            // Called directly with no null check, so the constructor needs a non-null delegate.
            _click(this, e);
        }

        private System.ComponentModel.IContainer components = null;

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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(120, 60);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(400, 200);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.Splash_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 280);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 60);
            this.label1.TabIndex = 1;
            this.label1.Text = "..";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label1.Click += new System.EventHandler(this.Splash_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(0, 380);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(640, 30);
            this.label2.TabIndex = 2;
            this.label2.Text = "Click to add a connection";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label2.Click += new System.EventHandler(this.Splash_Click);
            // 
            // Panel_Splash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "Panel_Splash";
            this.Size = new System.Drawing.Size(640, 480);
            this.Click += new System.EventHandler(this.Splash_Click);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
    }
}
