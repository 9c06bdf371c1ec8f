/*
 * Shows one fibre-sensor page at a time in a 640x480 panel, with a ten-slot history that lets
 * pages go back one, two or three steps. The constructor creates the objects that pages share
 * (lock state, units, a three-value logger and two chart series) before it shows the temperature
 * page. ChangePage builds a new page for each visit and passes it the shared objects it uses. A
 * one-second timer keeps sampling the device's raw and filtered temperature into the series, and
 * refreshes the graph page only while it is on screen.
 */
using RalsaRo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace PelbeDex
{
    public class SensorPanel_FibreMini : MiddleClass
    {
        /// <summary>
        /// 60 * 60 * 24 = 86400 points per series, one day of history at one sample per tick.
        /// </summary>
        private const int MaxGraphPointCount = 60 * 60 * 24;
        protected DCC_Calibration_Parameters DCC_calparams;
        private IContainer components;
        private Timer timer1;

        /// <summary>
        /// timer1 belongs to components, so Dispose stops it; it starts enabled and ticks every
        /// 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // SensorPanel_FibreMini
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SensorPanel_FibreMini";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

        }

        public override bool IsType(string id)
        {
            // True only when id exactly and case-sensitively matches OEM_Info.OEM.FibreMini.
            return string.Compare(id, OEM_Info.OEM.FibreMini) == 0 ? true : false;
        }
        public SensorPanel_FibreMini(GenericModbusDevice device)
        {
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();
            // lockControl, units, logger and both series must be set before the closing
            // ChangePage, since the temperature page receives the first three.
            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];
            _device = device;

            unfiltered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            filtered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            units = new Units();
            logger = new DataLogging();
            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // The three logged values are read from the device by key, each bounded by the
            // device's RangeMin and RangeMax as read here.
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));

            // Moves PageIndex from -1 to 0, with PageList[0] set to P_Temperature.
            ChangePage(PageListItem.P_Temperature);

        }
        /// <summary>
        /// Passed to the temperature, detailed, unlock and password pages, so lock state carries
        /// between them.
        /// </summary>
        protected LockControl lockControl;
        protected Units units;
        /// <summary>
        /// Current page; ChangePage swaps in a new instance on every visit.
        /// </summary>
        private UpdateableUserControl Page;
        /// <summary>
        /// Built once and handed to each graph page, so history is kept while other pages are
        /// shown.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Series unfiltered_series;
        private System.Windows.Forms.DataVisualization.Charting.Series filtered_series;
        protected DataLogging logger;
        public GenericModbusDevice _device;
        /// <summary>
        /// Page history, where PageList[PageIndex] is on screen; there are ten slots, so PageIndex
        /// runs 0 to 9.
        /// </summary>
        protected PageListItem[] PageList;
        protected int PageIndex;
        /// <summary>
        /// Counts points per series until it reaches MaxGraphPointCount, then stays there.
        /// </summary>
        private int pointcount;
        /// <summary>
        /// Backward requests pop 1, 2 or 3 entries if the history is deep enough, and anything else
        /// is pushed. The entry at PageIndex is then rebuilt as a new page. Example: at index 3,
        /// P_BackThree gives index 0 and a new temperature page.
        /// </summary>
        public void ChangePage(PageListItem newpage)
        {
            if (PageIndex > 0 && newpage == PageListItem.P_Previous)
            {
                PageIndex--;
            }
            else if (PageIndex > 1 && newpage == PageListItem.P_BackTwo)
            {
                PageIndex -= 2;
            }
            else if (PageIndex > 2 && newpage == PageListItem.P_BackThree)
            {
                PageIndex -= 3;

            }
            else if (PageIndex <= 0 && newpage == PageListItem.P_Previous)
            {
                // PageIndex stays 0, so the current page is rebuilt below.
                System.Windows.Forms.MessageBox.Show("Error changing page", OEM_Info.OEM.FibreMini, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {

                // A P_BackTwo or P_BackThree with too little history is also pushed here, matches
                // no page, and is popped by the final branch.
                PageIndex++;
                PageList[PageIndex] = newpage;
            }
            if (PageList[PageIndex] == PageListItem.P_Temperature)
            {
                // Removing the old page disposes it through the ControlRemoved handler before the
                // new page is added at the top-left.
                if (Page != null) { Controls.Remove(Page); }
                Page = new Panel_Temperature(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }

            else if (PageList[PageIndex] == PageListItem.P_Emissivity)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Emissivity(_device, ChangePage, units);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Processing)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Processing(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Graph)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                // Receives the live series objects that timer1_Tick keeps appending to.
                Page = new Panel_Graph(ChangePage, unfiltered_series, filtered_series, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Calibration)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_CalibrationParams(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_TempDetailed)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Detailed(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Settings)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Settings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Unlock)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Unlock(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Password)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Password(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_SerialNo_FOV)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_SerialNo_FOV(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DataLogging)
            {
                if (Page != null)
                {
                    Controls.Remove(Page);
                }
                Page = new Panel_DataLogging(ChangePage, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_CalibrationSettings)
            {
                if (Page != null)
                {
                    Controls.Remove(Page);
                }
                Page = new Panel_CalibrationSettings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_4to20mA)
            {
                if (Page != null)
                {
                    Controls.Remove(Page);
                }
                // The 4-20 mA page shares the units object with the temperature and emissivity
                // pages.
                Page = new Panel_4to20mA(_device, ChangePage, units);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else
            {
                // For an unknown page, the previous page stays on screen and PageIndex-- undoes
                // the push; the stale slot is overwritten by the next push.
                System.Windows.Forms.MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PageIndex--;
            }
        }

        public override void UpdateData()
        {
            if (Page == null)
            {
                // Page is null only if no page was ever built.
                System.Windows.Forms.MessageBox.Show("Page not yet updateable", OEM_Info.OEM.FibreMini, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Page.UpdateData();

        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Requires a PelbemexFibreMini device; any other type throws on the first tick.
            PelbemexFibreMini d = (PelbemexFibreMini)_device;

            // Whole-second timestamp by integer division of ticks: 09:30:12.480 becomes
            // 09:30:12.000.
            DateTime now = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);

            // Points are added on every tick regardless of the page shown, so the graph has
            // history when opened.
            unfiltered_series.Points.AddXY(now, d.data.Temperature);
            filtered_series.Points.AddXY(now, d.data.FilteredTemp);

            pointcount++;
            // When tick 86401 pushes the count past the cap, the first point of each series is
            // removed and the count is reset to 86400.
            if (pointcount > MaxGraphPointCount)
            {
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }
            // The series are pushed only to the graph page, and only while it is shown.
            if (Page.IsType("Panel_Graph"))
            {
                (Page as Panel_Graph).UpdateGraph(unfiltered_series, filtered_series);
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposing components disposes timer1, so sampling ends with the panel.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
