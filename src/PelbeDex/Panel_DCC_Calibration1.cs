/*
 * Shows one step of a two-step output calibration, reads the loop current the user measured and
 * stores it in calibration parameters shared between the steps, then changes page. The protected
 * constructor takes the step number and the milliamp value, which only change two label texts, so
 * Panel_DCC_Calibration2 reuses this page for the 20 mA step. The Next button validates the entry
 * and passes it to the virtual Next, which here stores it as the low reading and opens step 2. All
 * page changes go through the ChangePage delegate, called with Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Step 1 of the output calibration: the sensor panel has set the output to 4 mA; the loop
    /// current measured is typed here and kept for step 2.
    /// </summary>
    public class Panel_DCC_Calibration1 : MiddleClass
    {
        /// <summary>
        /// Not used by this step; Panel_DCC_Calibration2 sends its write command through it.
        /// </summary>
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;
        /// <summary>
        /// Both steps must get the same instance, because step 1 stores the low reading here and
        /// step 2 calibrates from both readings.
        /// </summary>
        protected DCC_Calibration_Parameters _calparams;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_DCC_Calibration1"))
                return true;

            return false;
        }

        public Panel_DCC_Calibration1(GenericModbusDevice device, ChangePageDelegate ChangePage, DCC_Calibration_Parameters calparams)
            : this(device, ChangePage, calparams, 1, 4)
        {
        }

        /// <summary>
        /// For example, step 2 and mA 20 give the texts "Output calibration 2 of 2" and "The output
        /// is set to 20 mA."
        /// </summary>
        protected Panel_DCC_Calibration1(GenericModbusDevice device, ChangePageDelegate ChangePage, DCC_Calibration_Parameters calparams, int step, int mA)
        {
            // Must come first, because label6 and label1 are only created here.
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;
            _calparams = calparams;
            label6.Text = "Output calibration " + step + " of 2";
            label1.Text = "The output is set to " + mA + " mA.";

            UpdateData();
        }

        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Invoke runs the page-change delegate on the thread that owns this control.
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Next
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            float reading;
            // The text is parsed in the current culture's number format: "4.02" gives 4.02, while
            // empty text, "0" or "-1" shows the error and keeps the page open.
            if (!float.TryParse(textBox1.Text, out reading) || reading <= 0)
            {
                MessageBox.Show("Enter the current measured, in mA", "Output calibration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Next(reading);
        }

        /// <summary>
        /// Keeps the 4 mA reading and goes on to step 2.
        /// </summary>
        protected virtual void Next(float reading)
        {
            // The reading is stored before the page changes, so step 2 already finds it.
            _calparams.SetReading_Lo(reading);
            Invoke(this._changepage, PageListItem.P_DCC_Calibration2);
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(20, 110);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(600, 40);
            this.label1.Text = "The output is set to 4 mA.";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(20, 160);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(600, 30);
            this.label2.Text = "Measure the loop current and type it.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(40, 240);
            this.label3.Name = "label3";
            this.label3.Text = "Current (mA):";
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(420, 240);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(150, 37);
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow1
            // 
            this.borderWindow1.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow1.BottomLeft = false;
            this.borderWindow1.BottomRight = true;
            this.borderWindow1.ForeColor = System.Drawing.Color.White;
            this.borderWindow1.Location = new System.Drawing.Point(420, 230);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(10u));
            this.borderWindow1.Size = new System.Drawing.Size(156, 50);
            this.borderWindow1.TopLeft = true;
            this.borderWindow1.TopRight = false;
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDisabled = null;
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton1.Location = new System.Drawing.Point(463, 397);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.Click += new System.EventHandler(this.button1_Click);
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDisabled = null;
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton2.Location = new System.Drawing.Point(553, 397);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.Click += new System.EventHandler(this.button2_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_ma;
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(110, 10);
            this.label6.Name = "label6";
            this.label6.Text = "Output calibration 1 of 2";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(260, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(369, 26);
            this.label9.Text = "..";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // Panel_DCC_Calibration1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.borderWindow1);
            this.Name = "Panel_DCC_Calibration1";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox1;
        private BorderWindow borderWindow1;
        private BitmapButton bitmapButton1;
        private BitmapButton bitmapButton2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
    }
}
