/*
 * Hosts one device's screens in a 640 by 480 panel, showing one page control at a time and keeping
 * a history of page ids for going back. The constructor builds the objects the pages share (lock
 * state, units, a logger of three temperatures and two chart series) and then opens the
 * temperature page. Pages move between screens by calling ChangePage through the delegate they are
 * given, and the ControlRemoved handler disposes each page that is replaced. A one-second timer
 * adds unfiltered and filtered readings to the series, trims them to a fixed cap, and passes them
 * to the graph page when it is showing, while the parent form calls UpdateData to refresh the
 * current page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Timers;
using RalsaRo;

namespace PelbeDex
{
    public partial class SensorPanel_PyroMiniBus : MiddleClass
    {
        /// <summary>
        /// Cap on points per series; at the timer's 1000 ms interval, 86400 points span 24 hours of
        /// readings.
        /// </summary>
        private const int MaxGraphPointCount = 86400;

        /// <summary>
        /// Matches only an id equal to the PyroMiniBus id under a culture-sensitive, case-sensitive
        /// comparison.
        /// </summary>
        public override bool IsType(string id)
        {
            if (string.Compare(id, OEM_Info.OEM.PyroMiniBus) == 0) return true;
            return false;
        }
       
        /// <summary>
        /// One lock state shared by the temperature, detailed, unlock and password pages, so a
        /// change made on one page is seen on the others.
        /// </summary>
        protected LockControl lockControl;

        protected Units units;

        /// <summary>
        /// The page now on the panel; ChangePage replaces it, and UpdateData and timer1_Tick act on
        /// it.
        /// </summary>
        private UpdateableUserControl Page;
        /// <summary>
        /// Both series belong to the panel rather than the graph page, so samples keep accumulating
        /// while other pages are shown and a newly built graph page starts with the full history.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Series unfiltered_series;
        private System.Windows.Forms.DataVisualization.Charting.Series filtered_series;

        /// <summary>
        /// Created once and passed to the temperature, graph, detailed and data-logging pages, so
        /// its state outlives page switches.
        /// </summary>
        protected DataLogging logger;

        /// <summary>
        /// Public so SplashScreen can read it when writing its log file; both that log and
        /// timer1_Tick treat it as a PelbemexPyroMiniBus.
        /// </summary>
        public RalsaRo.GenericModbusDevice _device;

        /// <summary>
        /// PageList[0] through PageList[PageIndex] is the path of pages taken. It has ten slots, so
        /// the history can be at most ten entries deep. PageIndex starts at -1 so the first forward
        /// step stores its page at 0.
        /// </summary>
        protected PageListItem[] PageList;
        protected int PageIndex;

        /// <summary>
        /// Number of points in each series; once the cap is reached it stays at MaxGraphPointCount.
        /// </summary>
        private int pointcount;


        public SensorPanel_PyroMiniBus(RalsaRo.GenericModbusDevice device)
        {
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();

            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];
            _device = device;

            this.unfiltered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.filtered_series = new System.Windows.Forms.DataVisualization.Charting.Series();

            units = new Units();

            logger = new DataLogging();
            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // Each parameter is formatted to one decimal and bounded by the device's RangeMin and
            // RangeMax values.
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            // This first call moves PageIndex from -1 to 0 and makes the temperature page the root
            // of the history.
            ChangePage(PageListItem.P_Temperature);
        }

        /// <summary>
        /// A back request pops one, two or three entries, and any other id is pushed as a new
        /// entry. The page at PageList[PageIndex] is then rebuilt from scratch, even when going
        /// back. Example: with history Temperature, Settings, Calibration and PageIndex 2,
        /// P_BackTwo sets PageIndex to 0 and builds a fresh temperature page.
        /// </summary>
        public void ChangePage(PageListItem newpage)
        {
            // P_Previous at the root shows an error and then rebuilds the root page. P_BackTwo or
            // P_BackThree without enough history falls to the push branch, matches no page below,
            // and is popped again by the not-implemented branch.
            if (PageIndex > 0 && newpage == PageListItem.P_Previous) --PageIndex;
            else if (PageIndex > 1 && newpage == PageListItem.P_BackTwo) PageIndex -= 2;
            else if (PageIndex > 2 && newpage == PageListItem.P_BackThree) PageIndex -= 3;
            else if (PageIndex <= 0 && newpage == PageListItem.P_Previous) MessageBox.Show("Error changing page", OEM_Info.OEM.PyroMiniBus, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
            {
                ++PageIndex;
                PageList[PageIndex] = newpage;
            }

            if (PageList[PageIndex] == PageListItem.P_Temperature)
            {
                // Removing the old page fires ControlRemoved, which disposes it before the
                // replacement is added at the top-left corner.
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Temperature(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Emissivity)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Emissivity(_device, ChangePage, units);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Processing)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Processing(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Graph)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Graph(ChangePage, unfiltered_series, filtered_series, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Calibration)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_CalibrationParams(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_TempDetailed)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Detailed(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Settings)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Settings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Unlock)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Unlock(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_Password)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Password(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_SerialNo_FOV)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_SerialNo_FOV(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_DataLogging)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_DataLogging(ChangePage, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_CalibrationSettings)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_CalibrationSettings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            if (PageList[PageIndex] == PageListItem.P_ModbusAddress)
            {
                if (Page != null) this.Controls.Remove(Page);

                Page = new Panel_Modbus(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
                return;
            }
            // The decrement undoes the push, so the previous entry is current again; the control
            // on screen is left unchanged.
            MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
            PageIndex--;
    }

        /// <summary>
        /// Passes the refresh on to whichever page is showing at the moment.
        /// </summary>
        public override void UpdateData()
        {
            if (Page == null)
            {
                MessageBox.Show("Page not yet updateable", OEM_Info.OEM.PyroMiniBus, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            Page.UpdateData();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {

            // This is a hard cast. The device must be a PelbemexPyroMiniBus or the first tick
            // throws InvalidCastException.
            PelbemexPyroMiniBus device = (PelbemexPyroMiniBus)_device;

            // Drops the sub-second part of the clock so points sit on whole seconds; for example,
            // 10:15:07.640 becomes 10:15:07.
            DateTime now = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);
            unfiltered_series.Points.AddXY(now, device.data.Temperature);
            filtered_series.Points.AddXY(now, device.data.FilteredTemp);
			
            ++pointcount;
            // After the 86401st sample, the oldest point of each series is removed, which keeps
            // both series at 86400 points and aligned at the start.
            if (pointcount > MaxGraphPointCount)
            {
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }
			
            // Only the graph page is handed the series; while other pages are shown, samples
            // simply collect in the series.
            if (Page.IsType("Panel_Graph"))
            {
                (Page as Panel_Graph).UpdateGraph(unfiltered_series, filtered_series);
            }
        }
    }
}
