/*
 * Draws a chart of two series supplied by the caller. UpdateGraph replaces the points in the
 * chart's own two series with copies whose X values become DateTime and whose Y values pass
 * through _units.Format. Empty source points are copied with a null Y. The constructor draws once,
 * and later redraws happen only when the caller calls UpdateGraph again. The clock and the log
 * button are handled through the static helpers of Panel_Detailed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace PelbeDex
{
    /// <summary>
    /// A chart of the two series the sensor panel fills every second (unfiltered and filtered
    /// temperature, stored in °C), drawn in the display unit.
    /// </summary>
    public class Panel_Graph : MiddleClass
    {
        protected ChangePageDelegate _changepage;
        protected Units _units;
        protected DataLogging _logger;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_Graph"))
                return true;

            return false;
        }

        public Panel_Graph(ChangePageDelegate ChangePage, Series unfiltered, Series filtered, Units units, DataLogging Logger)
        {
            InitializeComponent();

            _changepage = ChangePage;
            _units = units;
            _logger = Logger;

            UpdateGraph(unfiltered, filtered);
            UpdateData();
        }

        /// <summary>
        /// Redraws the chart from the sensor panel's series, converted to the display unit.
        /// </summary>
        public void UpdateGraph(Series unfiltered, Series filtered)
        {
            // Index 0 is "Unfiltered" and index 1 is "Filtered", following the order in which
            // InitializeComponent adds the series.
            Copy(unfiltered, chart1.Series[0]);
            Copy(filtered, chart1.Series[1]);
            // The axis label shows the unit the copied values were converted to, so a change of
            // unit appears on the next UpdateGraph call.
            label1.Text = _units.UnitString();
            chart1.Invalidate();
        }

        private void Copy(Series from, Series to)
        {
            // Clearing first makes each call a full replacement, so points never pile up across
            // redraws.
            to.Points.Clear();
            foreach (DataPoint point in from.Points)
            {
                // Each point keeps its X position, read back from its OLE Automation date. An
                // empty source point is not converted and gets a null Y.
                if (point.IsEmpty)
                    to.Points.AddXY(DateTime.FromOADate(point.XValue), null);
                else
                    to.Points.AddXY(DateTime.FromOADate(point.XValue), _units.Format((float)point.YValues[0]));
            }
        }

        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();
            // The graph has no readings to refresh, so only the clock and the shared log-button
            // state change here.
            Panel_Detailed.ShowLogButton(LogButton, label2, _logger);
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        private void LogButton_Click(object sender, EventArgs e)
        {
            Panel_Detailed.ToggleLog(_logger);
            // This refresh shows the new log state immediately after the toggle.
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

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.LogButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_graph;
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
            this.label6.Text = "Graph";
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
            // chart1
            // 
            this.chart1.BackColor = System.Drawing.Color.Black;
            this.chart1.ForeColor = System.Drawing.Color.White;
            this.chart1.Location = new System.Drawing.Point(0, 90);
            this.chart1.Name = "chart1";
            this.chart1.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series { Name = "Unfiltered", Color = System.Drawing.Color.White });
            this.chart1.Series.Add(new System.Windows.Forms.DataVisualization.Charting.Series { Name = "Filtered", Color = System.Drawing.Color.Yellow });
            this.chart1.Size = new System.Drawing.Size(640, 290);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(110, 50);
            this.label1.Name = "label1";
            this.label1.Text = "..";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(260, 52);
            this.label3.Name = "label3";
            this.label3.Text = "Unfiltered";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.Yellow;
            this.label4.Location = new System.Drawing.Point(400, 52);
            this.label4.Name = "label4";
            this.label4.Text = "Filtered";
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
            // Panel_Graph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.LogButton);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_Graph";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private BitmapButton LogButton;
        private System.Windows.Forms.Label label2;
        private BitmapButton bitmapButton1;
    }
}
