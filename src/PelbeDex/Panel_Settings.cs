/*
 * Shows a settings menu of six page buttons plus an exit button, and each click asks the host to
 * open one page through the page-change delegate passed to the constructor. The constructor builds
 * the controls, then hides the 4-20 mA and Modbus buttons and their captions according to the
 * device's type, then sets the clock. The device is only queried for its type here. UpdateData
 * refreshes nothing but the clock label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Buttons to the sensor's settings pages; those its panel does not handle are hidden.
    /// </summary>
    public class Panel_Settings : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;

        public override bool IsType(String id)
        {
            // Returns true only when id matches this class name exactly. The comparison is
            // case-sensitive.
            if (0 == String.Compare(id, "Panel_Settings"))
                return true;

            return false;
        }

        public Panel_Settings(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
            // This must run first: the button and label fields stay null until InitializeComponent
            // creates them, and the visibility checks below would then throw.
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;

            // Only the pages this sensor's panel handles are offered.
            if (!(_device.IsType(OEM_Info.OEM.PyroMini) || _device.IsType(OEM_Info.OEM.FibreMini) || _device.IsType(OEM_Info.OEM.ExTemp)))
            {
                mAButton.Visible = false;
                label2.Visible = false;
            }
            // Hidden controls keep their fixed Location, so the remaining buttons do not move and
            // a gap is left in the grid.
            if (!(_device.IsType(OEM_Info.OEM.PyroMiniBus) || _device.IsType(OEM_Info.OEM.CI5344_Digi)))
            {
                modbusButton.Visible = false;
                label5.Visible = false;
            }

            UpdateData();
        }

        public override void UpdateData()
        {
            // Overwrites the top-right clock with the current time in the current culture's
            // format.
            label9.Text = DateTime.Now.ToString();
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Control.Invoke runs the delegate on the thread that owns this control and waits for
            // it to return.
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        private void emissivityButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Emissivity);
        }

        private void mAButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_4to20mA);
        }

        private void processingButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Processing);
        }

        private void loggingButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_DataLogging);
        }

        private void modbusButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_ModbusAddress);
        }

        private void calibrationButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_CalibrationSettings);
        }

        /// <summary>
        /// Never assigned in this class, so the null check in Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons sit on a 640x480 grid in two rows of three 76-pixel squares, at x 100, 282 and
        /// 464. Each caption is 150 wide and starts 37 to the left of its button: 63 + 75 = 138 =
        /// 100 + 38, so the text centres under the icon.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.emissivityButton = new PelbeDex.BitmapButton();
            this.label1 = new System.Windows.Forms.Label();
            this.mAButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.processingButton = new PelbeDex.BitmapButton();
            this.label3 = new System.Windows.Forms.Label();
            this.loggingButton = new PelbeDex.BitmapButton();
            this.label4 = new System.Windows.Forms.Label();
            this.modbusButton = new PelbeDex.BitmapButton();
            this.label5 = new System.Windows.Forms.Label();
            this.calibrationButton = new PelbeDex.BitmapButton();
            this.label7 = new System.Windows.Forms.Label();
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
            this.label6.Text = "Settings";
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
            // emissivityButton
            // 
            this.emissivityButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_emissivity_p;
            this.emissivityButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_emissivity;
            this.emissivityButton.Location = new System.Drawing.Point(100, 110);
            this.emissivityButton.Name = "emissivityButton";
            this.emissivityButton.Size = new System.Drawing.Size(76, 76);
            this.emissivityButton.Click += new System.EventHandler(this.emissivityButton_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(63, 190);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(150, 24);
            this.label1.Text = "Emissivity";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // mAButton
            // 
            this.mAButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_ma_p;
            this.mAButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_ma;
            this.mAButton.Location = new System.Drawing.Point(282, 110);
            this.mAButton.Name = "mAButton";
            this.mAButton.Size = new System.Drawing.Size(76, 76);
            this.mAButton.Click += new System.EventHandler(this.mAButton_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(245, 190);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(150, 24);
            this.label2.Text = "4-20 mA";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // processingButton
            // 
            this.processingButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_processing_p;
            this.processingButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_processing;
            this.processingButton.Location = new System.Drawing.Point(464, 110);
            this.processingButton.Name = "processingButton";
            this.processingButton.Size = new System.Drawing.Size(76, 76);
            this.processingButton.Click += new System.EventHandler(this.processingButton_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(427, 190);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(150, 24);
            this.label3.Text = "Processing";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // loggingButton
            // 
            this.loggingButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_logging_p;
            this.loggingButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_logging;
            this.loggingButton.Location = new System.Drawing.Point(100, 250);
            this.loggingButton.Name = "loggingButton";
            this.loggingButton.Size = new System.Drawing.Size(76, 76);
            this.loggingButton.Click += new System.EventHandler(this.loggingButton_Click);
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(63, 330);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(150, 24);
            this.label4.Text = "Data logging";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // modbusButton
            // 
            this.modbusButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_comport_p;
            this.modbusButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_comport;
            this.modbusButton.Location = new System.Drawing.Point(282, 250);
            this.modbusButton.Name = "modbusButton";
            this.modbusButton.Size = new System.Drawing.Size(76, 76);
            this.modbusButton.Click += new System.EventHandler(this.modbusButton_Click);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(245, 330);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 24);
            this.label5.Text = "Modbus address";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // calibrationButton
            // 
            this.calibrationButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_settings_p;
            this.calibrationButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_settings;
            this.calibrationButton.Location = new System.Drawing.Point(464, 250);
            this.calibrationButton.Name = "calibrationButton";
            this.calibrationButton.Size = new System.Drawing.Size(76, 76);
            this.calibrationButton.Click += new System.EventHandler(this.calibrationButton_Click);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(427, 330);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(150, 24);
            this.label7.Text = "Calibration";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Panel_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.emissivityButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mAButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.processingButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.loggingButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.modbusButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.calibrationButton);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_Settings";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private BitmapButton bitmapButton1;
        private BitmapButton emissivityButton;
        private System.Windows.Forms.Label label1;
        private BitmapButton mAButton;
        private System.Windows.Forms.Label label2;
        private BitmapButton processingButton;
        private System.Windows.Forms.Label label3;
        private BitmapButton loggingButton;
        private System.Windows.Forms.Label label4;
        private BitmapButton modbusButton;
        private System.Windows.Forms.Label label5;
        private BitmapButton calibrationButton;
        private System.Windows.Forms.Label label7;
    }
}
