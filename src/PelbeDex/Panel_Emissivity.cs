/*
 * Edits the device's compensation settings. The constructor loads emissivity, reflected
 * temperature and the compensation flag into the controls, and loads transmissivity only if the
 * device answers it. Otherwise it hides the transmissivity controls, and the visibility of
 * textBox3 is then the only record of whether the device has that setting. Apply validates the
 * boxes, converts the reflected value back with _units.DeFormat and sends WriteCompensation. It
 * sends WriteTransmissivity only while textBox3 is visible, then returns to the previous page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Emissivity, reflected temperature (shown and typed in the display unit, written in °C) and
    /// reflected compensation on or off; for sensors that answer it, transmissivity too.
    /// </summary>
    public class Panel_Emissivity : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;
        protected Units _units;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_Emissivity"))
                return true;

            return false;
        }

        public Panel_Emissivity(GenericModbusDevice device, ChangePageDelegate ChangePage, Units units)
        {
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;
            _units = units;

            // The label is rebuilt so it names the current display unit instead of the designer
            // text.
            label2.Text = "Reflected (" + _units.UnitString() + "):";
            object value = _device.Get("Emissivity");
            // A null value leaves the box empty, which Apply then rejects until something is
            // typed.
            if (value != null)
                textBox1.Text = string.Format("{0:F3}", Convert.ToSingle(value));
            value = _device.Get("ReflectedTemp");
            if (value != null)
                textBox2.Text = string.Format("{0:F1}", _units.Format(Convert.ToSingle(value)));
            // Convert.ToInt32 turns a null answer into 0, so a missing flag shows as unchecked.
            checkBox1.Checked = Convert.ToInt32(_device.Get("ReflectedOnOff")) != 0;

            try
            {
                value = _device.Get("Transmissivity");
                if (value != null)
                    textBox3.Text = string.Format("{0:F3}", Convert.ToSingle(value));
            }
            catch (ArgumentException)
            {
                // Only sensors with a transmissivity setting answer it.
                label3.Visible = false;
                // Apply tests textBox3.Visible to decide whether to validate and write
                // transmissivity, so these lines also switch that write off.
                textBox3.Visible = false;
                borderWindow3.Visible = false;
            }

            UpdateData();
        }

        public override void UpdateData()
        {
            // Only the clock changes here. The edited fields are not reloaded, so typed text
            // survives each refresh.
            label9.Text = DateTime.Now.ToString();
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Apply
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // transmissivity starts at 0 because it is parsed only when its box is visible.
            float emissivity, reflected, transmissivity = 0;
            // The range is inclusive, so 0.10 and 1.00 pass while 0.05 or 1.2 show the error and
            // nothing is written. Parsing follows the current culture's number format.
            if (!float.TryParse(textBox1.Text, out emissivity) || emissivity < 0.1f || emissivity > 1.0f)
            {
                MessageBox.Show("Emissivity must be between 0.10 and 1.00", "Emissivity", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The reflected temperature only has to parse; no range is checked here.
            if (!float.TryParse(textBox2.Text, out reflected))
            {
                MessageBox.Show("Enter the reflected temperature", "Emissivity", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // When the box is hidden, the && short-circuits, so its text is never parsed.
            if (textBox3.Visible && (!float.TryParse(textBox3.Text, out transmissivity) || transmissivity < 0.1f || transmissivity > 1.0f))
            {
                MessageBox.Show("Transmissivity must be between 0.10 and 1.00", "Emissivity", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The reflected value was typed in the display unit, and DeFormat converts it back
            // before sending. For example, if the display is °C and the user types 23.0, DeFormat
            // returns the value that the device command expects.
            _device.Command("WriteCompensation", emissivity, _units.DeFormat(reflected), checkBox1.Checked);
            if (textBox3.Visible)
                _device.Command("WriteTransmissivity", transmissivity);

            // return to previous page
            Invoke(this._changepage, PageListItem.P_Previous);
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
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.borderWindow2 = new PelbeDex.BorderWindow();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.borderWindow3 = new PelbeDex.BorderWindow();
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
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(40, 110);
            this.label1.Name = "label1";
            this.label1.Text = "Emissivity:";
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(420, 110);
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
            this.borderWindow1.Location = new System.Drawing.Point(420, 100);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(10u));
            this.borderWindow1.Size = new System.Drawing.Size(156, 50);
            this.borderWindow1.TopLeft = true;
            this.borderWindow1.TopRight = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(40, 170);
            this.label2.Name = "label2";
            this.label2.Text = "Reflected temp.:";
            // 
            // textBox2
            // 
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox2.Location = new System.Drawing.Point(420, 170);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(150, 37);
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow2
            // 
            this.borderWindow2.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow2.BottomLeft = false;
            this.borderWindow2.BottomRight = true;
            this.borderWindow2.ForeColor = System.Drawing.Color.White;
            this.borderWindow2.Location = new System.Drawing.Point(420, 160);
            this.borderWindow2.Name = "borderWindow2";
            this.borderWindow2.Radius = ((uint)(10u));
            this.borderWindow2.Size = new System.Drawing.Size(156, 50);
            this.borderWindow2.TopLeft = true;
            this.borderWindow2.TopRight = false;
            // 
            // checkBox1
            // 
            this.checkBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox1.ForeColor = System.Drawing.Color.White;
            this.checkBox1.Location = new System.Drawing.Point(40, 225);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(500, 40);
            this.checkBox1.Text = "Reflected compensation";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(40, 290);
            this.label3.Name = "label3";
            this.label3.Text = "Transmissivity:";
            // 
            // textBox3
            // 
            this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox3.Location = new System.Drawing.Point(420, 290);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(150, 37);
            this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow3
            // 
            this.borderWindow3.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow3.BottomLeft = false;
            this.borderWindow3.BottomRight = true;
            this.borderWindow3.ForeColor = System.Drawing.Color.White;
            this.borderWindow3.Location = new System.Drawing.Point(420, 280);
            this.borderWindow3.Name = "borderWindow3";
            this.borderWindow3.Radius = ((uint)(10u));
            this.borderWindow3.Size = new System.Drawing.Size(156, 50);
            this.borderWindow3.TopLeft = true;
            this.borderWindow3.TopRight = false;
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
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_emissivity;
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
            this.label6.Text = "Emissivity";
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
            // Panel_Emissivity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.borderWindow1);
            this.Controls.Add(this.borderWindow2);
            this.Controls.Add(this.borderWindow3);
            this.Name = "Panel_Emissivity";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private BorderWindow borderWindow1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox2;
        private BorderWindow borderWindow2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox3;
        private BorderWindow borderWindow3;
        private BitmapButton bitmapButton1;
        private BitmapButton bitmapButton2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
    }
}
