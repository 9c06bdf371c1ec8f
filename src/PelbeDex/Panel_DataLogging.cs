/*
 * Edits the settings held by a shared DataLogging object. The constructor copies its file name,
 * sample count, period, start time and primed flag into the controls. Apply checks the sample
 * count, period and file name in that order. The first failure shows a message and returns before
 * any field is written, so a bad entry leaves the logger as it was. Only when every check passes
 * are all the fields written back together, followed by a return to the previous page. Exit
 * returns without writing, which drops any edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    /// <summary>
    /// The log settings: file name, number of samples (0 logs until stopped), sample period in
    /// seconds, and a start now (by the log button) or at a date and time.
    /// </summary>
    public class Panel_DataLogging : MiddleClass
    {
        protected ChangePageDelegate _changepage;
        /// <summary>
        /// The page keeps no copy of the settings; it reads these fields on opening and writes them
        /// on Apply.
        /// </summary>
        protected DataLogging _logger;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_DataLogging"))
                return true;

            return false;
        }

        public Panel_DataLogging(ChangePageDelegate ChangePage, DataLogging Logger)
        {
            InitializeComponent();

            _changepage = ChangePage;
            _logger = Logger;

            textBox1.Text = _logger._FileName;
            textBox2.Text = _logger._NoOfSamples.ToString();
            textBox3.Text = _logger._SamplePeriod.ToString();
            // Both buttons are set from _daPrimed, so exactly one starts checked.
            radioButton2.Checked = _logger._daPrimed;
            radioButton1.Checked = !_logger._daPrimed;
            // When not primed, the picker proposes a start one minute ahead; a page opened at
            // 10:00:00 shows 10:01:00.
            dateTimePicker1.Value = _logger._daPrimed ? _logger._datetime : DateTime.Now.AddMinutes(1);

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
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Apply
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            int samples, period;
            // Zero is accepted here, because the page's label gives 0 as "until stopped"; negative
            // or non-numeric text is refused.
            if (!int.TryParse(textBox2.Text, out samples) || samples < 0)
            {
                MessageBox.Show("The number of samples must be a whole number, 0 or more", "Data logging", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Unlike the sample count, 0 is refused here; the smallest period is 1 s.
            if (!int.TryParse(textBox3.Text, out period) || period < 1)
            {
                MessageBox.Show("The sample period must be a whole number of seconds, 1 or more", "Data logging", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (textBox1.Text.Length == 0)
            {
                MessageBox.Show("Enter a file name", "Data logging", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            _logger._FileName = textBox1.Text;
            _logger._NoOfSamples = samples;
            _logger._SamplePeriod = period;
            // A start time primes the logger, which starts the log itself once that time has passed.
            if (radioButton2.Checked)
                _logger._datetime = dateTimePicker1.Value;
            // When the log button is chosen, _datetime keeps its old value and only this flag
            // changes.
            _logger._daPrimed = radioButton2.Checked;

            // The page only changes after every field has been written.
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Browse for the file name
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            // The dialog opens on the name already typed, and pressing Cancel leaves the text box
            // unchanged.
            saveFileDialog1.FileName = textBox1.Text;
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                textBox1.Text = saveFileDialog1.FileName;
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
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.browseButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_logging;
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
            this.label6.Text = "Data logging";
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(10, 105);
            this.label1.Name = "label1";
            this.label1.Text = "File:";
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(80, 105);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(460, 26);
            // 
            // browseButton
            // 
            this.browseButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.B_browse_P;
            this.browseButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.B_browse;
            this.browseButton.Location = new System.Drawing.Point(553, 95);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(76, 44);
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(10, 160);
            this.label2.Name = "label2";
            this.label2.Text = "Samples (0: until stopped):";
            // 
            // textBox2
            // 
            this.textBox2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox2.Location = new System.Drawing.Point(420, 157);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(120, 32);
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(10, 210);
            this.label3.Name = "label3";
            this.label3.Text = "Sample period (s):";
            // 
            // textBox3
            // 
            this.textBox3.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox3.Location = new System.Drawing.Point(420, 207);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(120, 32);
            this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // radioButton1
            // 
            this.radioButton1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton1.ForeColor = System.Drawing.Color.White;
            this.radioButton1.Location = new System.Drawing.Point(10, 260);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(400, 32);
            this.radioButton1.Text = "Start with the log button";
            // 
            // radioButton2
            // 
            this.radioButton2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton2.ForeColor = System.Drawing.Color.White;
            this.radioButton2.Location = new System.Drawing.Point(10, 305);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(150, 32);
            this.radioButton2.Text = "Start at:";
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.CustomFormat = "dd/MM/yyyy HH:mm:ss";
            this.dateTimePicker1.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker1.Location = new System.Drawing.Point(280, 305);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(260, 30);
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
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton2.Location = new System.Drawing.Point(553, 397);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.Click += new System.EventHandler(this.button2_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            // 
            // Panel_DataLogging
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.dateTimePicker1);
            this.Controls.Add(this.radioButton2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_DataLogging";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private BitmapButton browseButton;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private BitmapButton bitmapButton1;
        private BitmapButton bitmapButton2;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
