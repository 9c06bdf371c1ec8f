/*
 * Shows a grid of device values that refreshes on each UpdateData call, plus a log start/stop
 * button. At construction, AddRows probes every name in Readings, and in Calibration too when the
 * lock is open, with _device.Get. For each name the device answers, it creates a name label and a
 * value label and appends the value label, the device name and the format to three parallel lists.
 * UpdateData walks those lists, re-reads each value and formats it. ShowLogButton and ToggleLog
 * are static, so the graph page drives its own log button through them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Every reading the sensor answers, in the display unit, refreshed by UpdateData; while the
    /// settings are unlocked also the calibration values it answers. A reading the device does not
    /// have (ArgumentException from Get) gets no row.
    /// </summary>
    public class Panel_Detailed : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;
        protected LockControl _lockControl;
        protected Units _units;
        protected DataLogging _logger;

        /// <summary>
        /// Label, device name and format of each row; a null format is a temperature.
        /// </summary>
        private static readonly string[,] Readings =
        {
            { "Unfiltered", "Temperature", null },
            { "Filtered", "FilteredTemp", null },
            { "Sensor", "SensorTemp", null },
            { "Maximum", "MaxTemp", null },
            { "Minimum", "MinTemp", null },
            { "Average", "AverageTemp", null },
            { "PCB", "PCBTemp", null },
            { "Cold junction", "CJTemp", null },
            { "Emissivity", "Emissivity", "{0:F3}" },
        };

        /// <summary>
        /// Calibration rows go in a second column at x = 340. The lock is checked only in the
        /// constructor, so unlocking while this page is open adds no rows.
        /// </summary>
        private static readonly string[,] Calibration =
        {
            { "Gain", "Gain", "{0:F4}" },
            { "Offset", "Offset", "{0:F4}" },
            { "V_OTS", "V_OTS", "{0:F4}" },
            { "V_OTS2", "V_OTS2", "{0:F4}" },
            { "V_ATS", "V_ATS", "{0:F4}" },
        };

        /// <summary>
        /// Index i in _values, _names and _formats belongs to the same row. AddRows appends to all
        /// three together, and UpdateData indexes all three by the count of _values.
        /// </summary>
        private readonly List<Label> _values = new List<Label>();
        private readonly List<string> _names = new List<string>();
        private readonly List<string> _formats = new List<string>();

        /// <summary>
        /// Returns true only when id matches "Panel_Detailed" exactly, case included.
        /// </summary>
        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_Detailed"))
                return true;

            return false;
        }

        public Panel_Detailed(GenericModbusDevice device, ChangePageDelegate ChangePage, LockControl lockControl, Units units, DataLogging Logger)
        {
            InitializeComponent();

            _device = device;
            _changepage = ChangePage;
            _lockControl = lockControl;
            _units = units;
            _logger = Logger;

            // Readings fill the left column at x = 20. Each column starts at y = 100 and steps 30
            // pixels per row that is kept. Skipped rows leave no gap.
            AddRows(Readings, 20);
            if (_lockControl.Unlocked)
                AddRows(Calibration, 340);

            UpdateData();
        }

        private void AddRows(string[,] rows, int x)
        {
            // Example: if all nine readings are answered, their rows sit at y = 100, 130, …, 340.
            // If the device answers no "PCBTemp", "CJTemp" takes y = 280 instead of 310.
            int y = 100;
            for (int i = 0; i < rows.GetLength(0); i++)
            {
                try
                {
                    // This Get is only a probe and its result is discarded. Only ArgumentException
                    // drops the row; any other exception leaves the constructor.
                    _device.Get(rows[i, 1]);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                Label name = new Label();
                name.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                name.ForeColor = System.Drawing.Color.White;
                name.Location = new System.Drawing.Point(x, y);
                name.Size = new System.Drawing.Size(140, 26);
                name.Text = rows[i, 0] + ":";
                Controls.Add(name);

                Label value = new Label();
                value.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                value.ForeColor = System.Drawing.Color.White;
                // The name label spans x to x + 140 and the value label x + 140 to x + 280. The
                // left column therefore ends at 300, before the calibration column at 340.
                value.Location = new System.Drawing.Point(x + 140, y);
                value.Name = rows[i, 1];
                value.Size = new System.Drawing.Size(140, 26);
                value.TextAlign = System.Drawing.ContentAlignment.TopRight;
                Controls.Add(value);

                _values.Add(value);
                _names.Add(rows[i, 1]);
                // A null format is stored as-is. UpdateData treats a null entry as a temperature
                // and sends it through _units.
                _formats.Add(rows[i, 2]);
                y += 30;
            }
        }

        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();

            // Refreshing the log button here keeps its image, text and enabled state in step with
            // the logger on every refresh, not only when it is clicked.
            ShowLogButton(LogButton, label2, _logger);

            for (int i = 0; i < _values.Count; i++)
            {
                try
                {
                    // Invalid device data and a null value both end in the NullReferenceException
                    // catch, so the row shows "------". An ArgumentException from Get shows
                    // "????????". Any other exception leaves UpdateData and the rows after it keep
                    // their old text.
                    if (!_device.DataValid())
                        throw new NullReferenceException();
                    object value = _device.Get(_names[i]);
                    if (value == null)
                        throw new NullReferenceException();
                    float reading = Convert.ToSingle(value);

                    // For temperatures, _units.Format turns the reading into the display unit, it
                    // is printed with one decimal, and UnitString is appended. Other rows use
                    // their own format, e.g. an emissivity of 0.95 with "{0:F3}" becomes "0.950".
                    if (_formats[i] == null)
                        _values[i].Text = string.Format("{0:F1}", _units.Format(reading)) + _units.UnitString();
                    else
                        _values[i].Text = string.Format(_formats[i], reading);
                }
                catch (ArgumentException)
                {
                    _values[i].Text = "????????";
                }
                catch (NullReferenceException)
                {
                    _values[i].Text = "------";
                }
            }
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Invoke runs the page-change delegate on this control's thread, with P_Previous as
            // its argument.
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Shows a page's log button (and its label) as starting or stopping a log; the graph
        /// page shows its button the same way.
        /// </summary>
        internal static void ShowLogButton(BitmapButton button, Label label, DataLogging logger)
        {
            // Swaps both button images and the label text between stop and start. Afterwards the
            // button is disabled only when no log is running and the logger's _daPrimed is set.
            if (logger.IsLogging())
            {
                button.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_reset;
                button.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_reset_p;
                label.Text = "Stop log";
            }
            else
            {
                button.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_go;
                button.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_go_p;
                label.Text = "Start log";
            }
            // A log waiting for its start time is started by the logger itself.
            button.Enabled = logger.IsLogging() || !logger._daPrimed;
        }

        /// <summary>
        /// Starts or stops a log, as the temperature page's log button does.
        /// </summary>
        internal static void ToggleLog(DataLogging logger)
        {
            // Decides by the logger's current state, so the same button both starts and stops.
            if (logger.IsLogging())
                logger.FinishLogging();
            else
                logger.StartLogging();
        }

        private void LogButton_Click(object sender, EventArgs e)
        {
            ToggleLog(_logger);
            // Refreshing right after the toggle shows the new button state at once, without
            // waiting for the next update.
            UpdateData();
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

        /// <summary>
        /// Builds only the fixed controls: icon, title, clock, log button with its label, and exit
        /// button. AddRows adds the reading rows after this has run.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.LogButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_list;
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
            this.label6.Text = "Detailed view";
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
            // LogButton
            // 
            this.LogButton.Image_ButtonDisabled = global::PelbeDex.Properties.Resources.b152_go_d;
            this.LogButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_go_p;
            this.LogButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_go;
            this.LogButton.Location = new System.Drawing.Point(10, 397);
            this.LogButton.Name = "LogButton";
            this.LogButton.Size = new System.Drawing.Size(76, 76);
            this.LogButton.Click += new System.EventHandler(this.LogButton_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(90, 440);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 24);
            this.label2.Text = "..";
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
            // Panel_Detailed
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.LogButton);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_Detailed";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private BitmapButton LogButton;
        private System.Windows.Forms.Label label2;
        private BitmapButton bitmapButton1;
    }
}
