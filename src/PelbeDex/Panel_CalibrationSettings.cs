/*
 * A navigation panel for the calibration area. The constructor keeps the device and the
 * page-change delegate, and hides the output (DCC) button and its caption unless the device is
 * ExTemp or CI5344_Digi. Each button click then hands one PageListItem to that delegate through
 * Control.Invoke, so the page switch runs on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Buttons to the calibration pages: calibration, serial number and FOV, and output (DCC) where the sensor has it.
    /// </summary>
    public class Panel_CalibrationSettings : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;

        /// <summary>
        /// Matches only the exact panel name. String.Compare here is case-sensitive and returns 0
        /// only on equality, so any other id, including one differing only in case, gives false.
        /// </summary>
        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_CalibrationSettings"))
                return true;

            return false;
        }

        public Panel_CalibrationSettings(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
            // InitializeComponent has to run first: dccButton and label3 are null until it creates
            // them, so hiding them earlier would throw.
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;

            // Only ExTemp and CI5344 panels handle the output (DCC) page.
            if (!(_device.IsType(OEM_Info.OEM.ExTemp) || _device.IsType(OEM_Info.OEM.CI5344_Digi)))
            {
                dccButton.Visible = false;
                label3.Visible = false;
            }

            // Fills the clock label at once, so the panel opens with the time rather than the ".."
            // placeholder.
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
            // Control.Invoke runs the delegate synchronously on the thread that owns this control,
            // passing P_Previous as its one argument.
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        private void calibrationButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Calibration);
        }

        private void serialButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_SerialNo_FOV);
        }

        private void dccButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_DCC);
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
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.calibrationButton = new PelbeDex.BitmapButton();
            this.label1 = new System.Windows.Forms.Label();
            this.serialButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.dccButton = new PelbeDex.BitmapButton();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_settings;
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
            this.label6.Text = "Calibration settings";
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
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton1.Location = new System.Drawing.Point(463, 397);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.Click += new System.EventHandler(this.button1_Click);
            // 
            // calibrationButton
            // 
            this.calibrationButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_settings_p;
            this.calibrationButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_settings;
            this.calibrationButton.Location = new System.Drawing.Point(100, 150);
            this.calibrationButton.Name = "calibrationButton";
            this.calibrationButton.Size = new System.Drawing.Size(76, 76);
            this.calibrationButton.Click += new System.EventHandler(this.calibrationButton_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(63, 230);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 24);
            this.label1.Text = "Calibration";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // serialButton
            // 
            this.serialButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_list_p;
            this.serialButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_list;
            this.serialButton.Location = new System.Drawing.Point(282, 150);
            this.serialButton.Name = "serialButton";
            this.serialButton.Size = new System.Drawing.Size(76, 76);
            this.serialButton.Click += new System.EventHandler(this.serialButton_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(245, 230);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 24);
            this.label2.Text = "Serial no. / FOV";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // dccButton
            // 
            this.dccButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_ma_p;
            this.dccButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_ma;
            this.dccButton.Location = new System.Drawing.Point(464, 150);
            this.dccButton.Name = "dccButton";
            this.dccButton.Size = new System.Drawing.Size(76, 76);
            this.dccButton.Click += new System.EventHandler(this.dccButton_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(427, 230);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 24);
            this.label3.Text = "Output (DCC)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Panel_CalibrationSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.calibrationButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.serialButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dccButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_CalibrationSettings";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private BitmapButton bitmapButton1;
        private BitmapButton calibrationButton;
        private System.Windows.Forms.Label label1;
        private BitmapButton serialButton;
        private System.Windows.Forms.Label label2;
        private BitmapButton dccButton;
        private System.Windows.Forms.Label label3;
    }
}
