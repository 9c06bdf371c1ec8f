/*
 * Hosts one sensor's pages on a 640 by 480 panel and keeps a once-a-second temperature history for
 * graphing. The constructor creates the shared lock state, units, logger and the two chart series,
 * then opens the temperature page through ChangePage. ChangePage keeps a history stack of page
 * kinds in PageList and replaces the single hosted page each time; pages call it back through the
 * delegate they are given to move forward or back. timer1_Tick appends the device's latest
 * readings to both series, trims them to a day's worth and pushes them to the graph page only
 * while it is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.IO.Ports;

namespace PelbeDex
{
    public class SensorPanel_PyroBus : MiddleClass
    {
        /// <summary>
        /// At one point per 1000 ms tick this is 24 hours of history per series.
        /// </summary>
        private const int MaxGraphPointCount = 86400;

        /// <summary>
        /// One instance shared by the temperature, detailed, unlock and password pages, so
        /// unlocking on one page is seen by the others for the life of this panel.
        /// </summary>
        protected LockControl lockControl;
        protected Units units;

        /// <summary>
        /// The one page currently on the panel; ChangePage swaps it and UpdateData forwards to it.
        /// </summary>
        private UpdateableUserControl Page;

        /// <summary>
        /// Both series live in the panel, not the graph page, so history keeps growing while other
        /// pages are shown and is still there when the graph page is opened again.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Series unfiltered_series;
        private System.Windows.Forms.DataVisualization.Charting.Series filtered_series;

        protected DataLogging logger;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Timer timer1;

        // PyroBus for accessing the device.
        public RalsaRo.GenericModbusDevice _device;

        /// <summary>
        /// Page kinds visited so far; PageIndex points at the current one and is -1 until the
        /// constructor opens the first page.
        /// </summary>
        protected PageListItem[] PageList;
        protected int PageIndex;
        private int pointcount;

        /// <summary>
        /// Matches only when id equals the PyroBus name under string.Compare's default
        /// case-sensitive, culture-aware comparison.
        /// </summary>
        public override bool IsType(string id)
        {
            if (string.Compare(id, OEM_Info.OEM.PyroBus) == 0)
                return (true);
            else
                return (false);
        }

        public SensorPanel_PyroBus(RalsaRo.GenericModbusDevice device)
        {
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();

            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];

            // Save the device interface.
            _device = device;

            unfiltered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            filtered_series = new System.Windows.Forms.DataVisualization.Charting.Series();

            units = new Units() ;
            logger = new DataLogging();
            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // Each log column reads its named value from the device, while its limits are float
            // values taken from RangeMin and RangeMax once, here at construction.
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float) _device.Get("RangeMin"), (float) _device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float) _device.Get("RangeMin"), (float) _device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float) _device.Get("RangeMin"), (float) _device.Get("RangeMax"), false, units, false));

            // Pushes the first page: PageIndex goes from -1 to 0 and PageList[0] holds
            // P_Temperature.
            ChangePage(PageListItem.P_Temperature);
        }

        /// <summary>
        /// Forward requests push: from index 0 on Temperature, asking for P_Settings sets index 1
        /// and PageList[1] to P_Settings; P_Previous then drops back to index 0 and builds a fresh
        /// Temperature page. P_Previous at index 0 shows an error and rebuilds the current page
        /// without moving.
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
                // A back request with too little history, such as P_BackTwo at index 1, falls
                // through to the push branch; no page matches that kind, so the last branch
                // reports it and pops it back off.
                PageIndex -= 3;
            }
            else if (PageIndex <= 0 && newpage == PageListItem.P_Previous)
            {
                MessageBox.Show("Error changing page", OEM_Info.OEM.PyroBus, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                PageIndex++;
                PageList[PageIndex] = newpage;
            }

            // Each branch removes the old page before adding the new one, so only one page is
            // hosted at 0,0; a back move builds a new instance rather than reusing the earlier
            // one.
            if (PageList[PageIndex] == PageListItem.P_Temperature)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Temperature(_device, new ChangePageDelegate(ChangePage), lockControl, units, logger);

                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Emissivity)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Emissivity(_device, new ChangePageDelegate(ChangePage), units);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Processing)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Processing(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Graph)
            {
                if (Page != null)
                    Controls.Remove(Page);
                // The graph page gets the panel's own series, so it shows the history already
                // gathered.
                Page = new Panel_Graph(new ChangePageDelegate(ChangePage), unfiltered_series, filtered_series, units, logger);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Calibration)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_CalibrationParams(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_TempDetailed)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Detailed(_device, new ChangePageDelegate(ChangePage), lockControl, units, logger);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Settings)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Settings(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Unlock)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Unlock(new ChangePageDelegate(ChangePage), lockControl);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Password)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_Password(new ChangePageDelegate(ChangePage), lockControl);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_SerialNo_FOV)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_SerialNo_FOV(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DataLogging)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_DataLogging(new ChangePageDelegate(ChangePage), logger);
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_CalibrationSettings)
            {
                if (Page != null)
                    Controls.Remove(Page);
                Page = new Panel_CalibrationSettings(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new Point(0, 0);
                Controls.Add(Page);
            }
            else
            {
                MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Undoes the push, so PageIndex again points at the kind of page still on screen,
                // which was not removed.
                PageIndex--;
            }
        }

        /// <summary>
        /// Forwards the refresh to whichever page is currently hosted.
        /// </summary>
        public override void UpdateData()
        {
            if (Page == null)
            {
                MessageBox.Show("Page not yet updateable", OEM_Info.OEM.PyroBus, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Page.UpdateData() ;
        }

        /// <summary>
        /// Samples once per timer tick; ticks arrive on the UI thread, so they never interleave
        /// with ChangePage or the constructor.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            RalsaRo.PelbemexPyroBus sensor;

            // _device must be a PelbemexPyroBus, or this cast throws on every tick.
            sensor = (RalsaRo.PelbemexPyroBus)_device;
            DateTime time;

            // Adjust to a whole second, or the graph legend abbreviates hh:mm:ss
            time = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);

            unfiltered_series.Points.AddXY(time, sensor.data.Temperature);
            filtered_series.Points.AddXY(time, sensor.data.FilteredTemp);

            // Keep the data set to a limited number of points.
            pointcount++;
            // pointcount counts the points in the series. The tick that adds point 86401 removes
            // the oldest point, leaving 86400. From then on, each tick adds one point and removes
            // one. The clamp keeps the counter from growing.
            if (pointcount > MaxGraphPointCount)
            {
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }

            // Only the graph page is sent the new points; other pages are left alone while the
            // series keep growing.
            if (Page.IsType("Panel_Graph"))
                (Page as Panel_Graph).UpdateGraph(unfiltered_series, filtered_series);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components holds timer1, so disposing it also stops sampling when the panel is
                // disposed.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The timer is enabled here at 1000 ms, but its first tick can only run after the
        /// constructor has opened a page, so Page is set by then.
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
            // SensorPanel_PyroBus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SensorPanel_PyroBus";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
