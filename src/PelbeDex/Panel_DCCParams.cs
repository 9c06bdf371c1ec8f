/*
 * Shows and edits the DAC codes DACA_Lo, DACA_Hi, DACB_Lo and DACB_Hi. Each UpdateData reads them
 * from the device into the middle column and, through ShowCodes, into any edit box the user hasn't
 * changed. _outputB is fixed in the constructor and decides whether two or four rows are shown,
 * read and validated. Apply checks the active boxes, then writes them with WriteDCC, plus
 * WriteDCC2 for the second pair, before returning to the previous page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// The output's DAC codes at 4 mA and 20 mA, as the sensor holds them now and as new codes to
    /// write; CI5344 has a second output (DAC B) and takes the codes as floats. ExTemp's output
    /// is calibrated from here against a measured loop current.
    /// </summary>
    public class Panel_DCCParams : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_DCCParams"))
                return true;

            return false;
        }

        public Panel_DCCParams(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;

            // _device must be set before this test, and _outputB before UpdateData below, because
            // ShowCodes uses it to choose two or four rows.
            _outputB = _device.IsType(OEM_Info.OEM.CI5344_Digi);
            label3.Visible = label13.Visible = textBox3.Visible = borderWindow3.Visible = _outputB;
            label4.Visible = label14.Visible = textBox4.Visible = borderWindow4.Visible = _outputB;
            calibrateButton.Visible = label7.Visible = _device.IsType(OEM_Info.OEM.ExTemp);


            UpdateData();
        }

        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();
            ShowCodes();
        }

        /// <summary>
        /// The order matches the label and box arrays in ShowCodes and button2_Click: indexes 0 and
        /// 1 are output A, and 2 and 3 are output B.
        /// </summary>
        private static readonly string[] Names = { "DACA_Lo", "DACA_Hi", "DACB_Lo", "DACB_Hi" };
        private bool _outputB;

        private string Code(string name)
        {
            // A null reading shows as dashes. Anything else goes through Convert.ToSingle and
            // prints in the current culture, so a code of 1234 shows as "1234".
            object value = _device.Get(name);
            return value == null ? "------" : Convert.ToSingle(value).ToString();
        }

        /// <summary>
        /// Holds the text ShowCodes last put in each box. Entries start null, which ShowCodes
        /// treats as an empty box.
        /// </summary>
        private readonly string[] _shown = new string[4];

        /// <summary>
        /// Shows the codes the sensor holds now, so a write shows up after the next poll; a box
        /// the user has not typed in follows them too.
        /// </summary>
        private void ShowCodes()
        {
            Label[] labels = { label11, label12, label13, label14 };
            TextBox[] boxes = { textBox1, textBox2, textBox3, textBox4 };
            for (int i = 0; i < (_outputB ? 4 : 2); i++)
            {
                labels[i].Text = Code(Names[i]);
                // A box follows the sensor only while it still holds what was last shown there. If
                // it shows "1000" and the sensor now reports 1010, it becomes "1010"; if the user
                // has typed "1200", it is left alone. An empty box matches a null entry, so the
                // first poll fills it.
                if (boxes[i].Text == (_shown[i] ?? ""))
                    boxes[i].Text = _shown[i] = labels[i].Text;
            }
        }

        /// <summary>
        /// Calibrate the output against measured currents
        /// </summary>
        private void calibrateButton_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_DCC_Calibration1);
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
            float[] codes = new float[4];
            TextBox[] boxes = { textBox1, textBox2, textBox3, textBox4 };
            for (int i = 0; i < (_outputB ? 4 : 2); i++)
            {
                // Every active box is checked before anything is written, so one bad entry leaves
                // the sensor untouched. Parsing uses the current culture, and fractions pass only
                // when _outputB is set.
                if (!float.TryParse(boxes[i].Text, out codes[i]) || codes[i] < 0 || codes[i] > 65535 || (!_outputB && codes[i] != Math.Floor(codes[i])))
                {
                    MessageBox.Show("DAC codes must be whole numbers from 0 to 65535", "Output (DCC)", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // CI5344 gets the codes as floats in two commands, one per output. Other devices get
            // output A only, cast to UInt16; the range and whole-number checks above keep that
            // cast exact, so 4000.0 becomes 4000.
            if (_outputB)
            {
                _device.Command("WriteDCC", codes[0], codes[1]);
                _device.Command("WriteDCC2", codes[2], codes[3]);
            }
            else
                _device.Command("WriteDCC", (UInt16)codes[0], (UInt16)codes[1]);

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
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.label2 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.borderWindow2 = new PelbeDex.BorderWindow();
            this.label3 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.borderWindow3 = new PelbeDex.BorderWindow();
            this.label4 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.borderWindow4 = new PelbeDex.BorderWindow();
            this.calibrateButton = new PelbeDex.BitmapButton();
            this.label7 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(230, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 26);
            this.label5.Text = "Sensor";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(40, 110);
            this.label1.Name = "label1";
            this.label1.Text = "DAC A 4 mA:";
            // 
            // label11
            // 
            this.label11.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = System.Drawing.Color.White;
            this.label11.Location = new System.Drawing.Point(230, 110);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(150, 40);
            this.label11.Text = "..";
            this.label11.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
            this.label2.Text = "DAC A 20 mA:";
            // 
            // label12
            // 
            this.label12.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point(230, 170);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(150, 40);
            this.label12.Text = "..";
            this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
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
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(40, 230);
            this.label3.Name = "label3";
            this.label3.Text = "DAC B 4 mA:";
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label13.ForeColor = System.Drawing.Color.White;
            this.label13.Location = new System.Drawing.Point(230, 230);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(150, 40);
            this.label13.Text = "..";
            this.label13.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBox3
            // 
            this.textBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox3.Location = new System.Drawing.Point(420, 230);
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
            this.borderWindow3.Location = new System.Drawing.Point(420, 220);
            this.borderWindow3.Name = "borderWindow3";
            this.borderWindow3.Radius = ((uint)(10u));
            this.borderWindow3.Size = new System.Drawing.Size(156, 50);
            this.borderWindow3.TopLeft = true;
            this.borderWindow3.TopRight = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(40, 290);
            this.label4.Name = "label4";
            this.label4.Text = "DAC B 20 mA:";
            // 
            // label14
            // 
            this.label14.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.ForeColor = System.Drawing.Color.White;
            this.label14.Location = new System.Drawing.Point(230, 290);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(150, 40);
            this.label14.Text = "..";
            this.label14.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBox4
            // 
            this.textBox4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox4.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox4.Location = new System.Drawing.Point(420, 290);
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(150, 37);
            this.textBox4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow4
            // 
            this.borderWindow4.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow4.BottomLeft = false;
            this.borderWindow4.BottomRight = true;
            this.borderWindow4.ForeColor = System.Drawing.Color.White;
            this.borderWindow4.Location = new System.Drawing.Point(420, 280);
            this.borderWindow4.Name = "borderWindow4";
            this.borderWindow4.Radius = ((uint)(10u));
            this.borderWindow4.Size = new System.Drawing.Size(156, 50);
            this.borderWindow4.TopLeft = true;
            this.borderWindow4.TopRight = false;
            // 
            // calibrateButton
            // 
            this.calibrateButton.Image_ButtonDisabled = null;
            this.calibrateButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_ma_p;
            this.calibrateButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_ma;
            this.calibrateButton.Location = new System.Drawing.Point(10, 397);
            this.calibrateButton.Name = "calibrateButton";
            this.calibrateButton.Size = new System.Drawing.Size(76, 76);
            this.calibrateButton.Click += new System.EventHandler(this.calibrateButton_Click);
            // 
            // label7
            // 
            this.label7.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.White;
            this.label7.Location = new System.Drawing.Point(90, 440);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 24);
            this.label7.Text = "Calibrate";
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
            this.label6.Text = "Output (DCC)";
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
            // Panel_DCCParams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.calibrateButton);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.borderWindow1);
            this.Controls.Add(this.borderWindow2);
            this.Controls.Add(this.borderWindow3);
            this.Controls.Add(this.borderWindow4);
            this.Name = "Panel_DCCParams";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBox1;
        private BorderWindow borderWindow1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox textBox2;
        private BorderWindow borderWindow2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox textBox3;
        private BorderWindow borderWindow3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBox4;
        private BorderWindow borderWindow4;
        private BitmapButton calibrateButton;
        private System.Windows.Forms.Label label7;
        private BitmapButton bitmapButton1;
        private BitmapButton bitmapButton2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
    }
}
