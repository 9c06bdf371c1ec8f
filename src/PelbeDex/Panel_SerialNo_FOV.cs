/*
 * A settings page that shows, and writes back to a device, the sensor type, the FOV choice and the
 * serial number. The constructor fills the sensor-type list with a fixed sequence of names. It
 * fills the FOV list according to which device type IsType matches, then reads SenType, SenFOV and
 * SerialNo through Get and selects the list entries at those positions, so a list position is the
 * value itself. Apply checks the inputs and sends the two positions and the serial number through
 * Command, then returns to the previous page through _changepage. UpdateData only refreshes a
 * clock label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    public class Panel_SerialNo_FOV : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;

        /// <summary>
        /// String.Compare here is case-sensitive, so only the exact text "Panel_SerialNo_FOV"
        /// returns true, and every other string, including a different case, returns false.
        /// </summary>
        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_SerialNo_FOV"))
                return true;

            return false;
        }


        public Panel_SerialNo_FOV(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;

            // Items
            comboBox1.Items.Clear();
            
            comboBox2.Items.Clear();
            // The position of each name is the sensor-type code: SenType from the device becomes
            // SelectedIndex, and Apply sends SelectedIndex back as a byte. For example, a device
            // value of 6 selects "PM4851", so inserting or reordering entries changes which code
            // is written.
            comboBox2.Items.Add("Unprog");
            comboBox2.Items.Add("PyroUSB");
            comboBox2.Items.Add("PyroCouple");
            comboBox2.Items.Add("PyroEpsilon");
            comboBox2.Items.Add("PyroCoupleM");
            comboBox2.Items.Add("PyroPen");
            comboBox2.Items.Add("PM4851");
            comboBox2.Items.Add("PM4201");
            comboBox2.Items.Add(OEM_Info.OEM.PyroBus);
            comboBox2.Items.Add("PyroUSB7");
            comboBox2.Items.Add(OEM_Info.OEM.ExTemp);
            comboBox2.Items.Add("PyroUSB2");
            comboBox2.Items.Add("PM485");
            comboBox2.Items.Add("PM420");
            comboBox2.Items.Add("PM4852");
            comboBox2.Items.Add("PM4202");
            comboBox2.Items.Add(OEM_Info.OEM.PyroMiniUSB);
            comboBox2.Items.Add(OEM_Info.OEM.PyroMiniBus);
            comboBox2.Items.Add(OEM_Info.OEM.FibreMini);
            comboBox2.Items.Add(OEM_Info.OEM.FibreMini + "2");
            comboBox2.Items.Add("CI5344");

            // The first matching branch decides the FOV choices, and each entry's index is the
            // code sent back. If no branch matches, the list stays empty, and setting
            // SelectedIndex from SenFOV below throws, which leads into the catch.
            if (_device.IsType(OEM_Info.OEM.PyroBus))
            {
                comboBox1.Items.Add("2:1");
                comboBox1.Items.Add("15:1");
                comboBox1.Items.Add("30:1");
                comboBox1.Items.Add("CF");
            }
            else if (_device.IsType(OEM_Info.OEM.PyroMini))
            {
                comboBox1.Items.Add("2:1");
                comboBox1.Items.Add("15:1");
                comboBox1.Items.Add("30:1");
                comboBox1.Items.Add("CF");
            }
            else if (_device.IsType(OEM_Info.OEM.PyroMiniBus) ||
                        _device.IsType(OEM_Info.OEM.CI5344_Digi))
            {
                comboBox1.Items.Add("2:1");
                comboBox1.Items.Add("20:1");
            }
            else if (_device.IsType(OEM_Info.OEM.FibreMini))
            {
                comboBox1.Items.Add("30:1");
                comboBox1.Items.Add("75:1");
            }
            else if (_device.IsType(OEM_Info.OEM.ExTemp))
            {
                comboBox1.Items.Add("2:1");
                comboBox1.Items.Add("15:1");
                comboBox1.Items.Add("30:1");
                comboBox1.Items.Add("CF");
            }

                        // Values
                        try
                        {
                            comboBox2.SelectedIndex = Convert.ToUInt16(_device.Get("SenType"));
                            // A sensor whose type code is not 0 ("Unprog") has its type list
                            // locked, so the user can only pick a type while the code is 0.
                            if (comboBox2.SelectedIndex != 0)
                            {
                                comboBox2.Enabled = false;
                            }
                            comboBox1.SelectedIndex = Convert.ToUInt16(_device.Get("SenFOV"));
                            // The serial is padded to six digits, for example 42 shows as
                            // "000042". The unboxing cast throws unless Get returns a boxed uint.
                            textBox1.Text = String.Format("{0:D6}", (uint)_device.Get("SerialNo"));
                        }
                        catch
                        {
                            // Any failure while reading or selecting empties both lists and clears
                            // their selections, so Apply's completeness check refuses to write.
                            comboBox1.Items.Clear();
                            comboBox1.SelectedIndex = -1;

                            comboBox2.Items.Clear();
                            comboBox2.SelectedIndex = -1;
                        }

        }


        /// <summary>
        /// Sets the header label to the current local date and time; no device data is read here.
        /// </summary>
        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();

        }

        /// <summary>
        /// Previous
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Invoke runs the page-change delegate on the control's UI thread and leaves without
            // writing anything to the device.
            Invoke(this._changepage, PageListItem.P_Previous);
        }


        /// <summary>
        /// Apply
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Both lists need a selection and the serial number a whole number. Each index is then
            // sent to the device as a byte.
            uint serialno;
            if ((comboBox1.SelectedIndex == -1)||(comboBox2.SelectedIndex == -1)||!uint.TryParse(textBox1.Text, out serialno))
            {
                // TryParse accepts the padded text, so "000042" gives 42. Empty text, a negative
                // number or a value above uint.MaxValue shows this error instead.
                MessageBox.Show("All settings must be complete", "Serial No. and FOV", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Values
            _device.Command("WriteSerialNo_FOV", (byte)comboBox2.SelectedIndex, (byte)comboBox1.SelectedIndex, serialno);

            // return to text
            Invoke(this._changepage, PageListItem.P_Previous);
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.label10 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(240, 200);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(90, 37);
            this.label10.TabIndex = 52;
            this.label10.Text = "FOV:";
            // 
            // comboBox1
            // 
            this.comboBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(420, 197);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(156, 45);
            this.comboBox1.TabIndex = 51;
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDisabled = null;
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton2.Location = new System.Drawing.Point(553, 397);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.TabIndex = 49;
            this.bitmapButton2.Click += new System.EventHandler(this.button2_Click);
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDisabled = null;
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton1.Location = new System.Drawing.Point(463, 397);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.TabIndex = 48;
            this.bitmapButton1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(420, 290);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(150, 37);
            this.textBox1.TabIndex = 47;
            this.textBox1.Text = "000000";
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(85, 290);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(245, 37);
            this.label3.TabIndex = 46;
            this.label3.Text = "Serial Number:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(110, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(138, 24);
            this.label6.TabIndex = 45;
            this.label6.Text = "Serial number";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_list;
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 44;
            this.pictureBox1.TabStop = false;
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(260, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(369, 26);
            this.label9.TabIndex = 43;
            this.label9.Text = "..";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // borderWindow1
            // 
            this.borderWindow1.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow1.BottomLeft = false;
            this.borderWindow1.BottomRight = true;
            this.borderWindow1.ForeColor = System.Drawing.Color.White;
            this.borderWindow1.Location = new System.Drawing.Point(420, 280);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(10u));
            this.borderWindow1.Size = new System.Drawing.Size(156, 50);
            this.borderWindow1.TabIndex = 50;
            this.borderWindow1.TopLeft = true;
            this.borderWindow1.TopRight = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(110, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 24);
            this.label1.TabIndex = 53;
            this.label1.Text = "and FOV";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(114, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(216, 37);
            this.label2.TabIndex = 54;
            this.label2.Text = "Sensor Type:";
            // 
            // comboBox2
            // 
            this.comboBox2.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBox2.FormattingEnabled = true;
            this.comboBox2.Location = new System.Drawing.Point(348, 107);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(228, 45);
            this.comboBox2.TabIndex = 55;
            // 
            // Panel_SerialNo_FOV
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.comboBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.borderWindow1);
            this.Name = "Panel_SerialNo_FOV";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label10;
        /// <summary>
        /// comboBox1 holds the FOV entries and comboBox2 holds the sensor types; Apply sends the
        /// FOV index second and the type index first.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox1;
        private BitmapButton bitmapButton2;
        private BitmapButton bitmapButton1;
        /// <summary>
        /// The serial number is typed here as decimal text. It starts as "000000" and the
        /// constructor replaces it with the device value.
        /// </summary>
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label9;
        private BorderWindow borderWindow1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox2;
    }
}
