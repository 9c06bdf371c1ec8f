/*
 * Hosts one PyroMini device as a stack of swappable sub-pages and samples its temperatures into
 * two chart series once per timer tick. The constructor sets up shared state (lock control, units,
 * data logger and series) and opens the temperature page. Every page gets ChangePage as a
 * delegate, so pages navigate by calling back into this panel. ChangePage keeps a short history in
 * PageList, replaces the single hosted Page control and builds the new page with whichever shared
 * objects it needs. The timer keeps the series growing whichever page is shown, and pushes them to
 * the graph page only while it is hosted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// Concrete base with a no-op UpdateData and an IsType that matches nothing;
    /// SensorPanel_PyroMini overrides both.
    /// </summary>
    public class MiddleClass : UpdateableUserControl
    {
        public override void UpdateData()
        {
        }

        public override bool IsType(string id)
        {
            return false;
        }
    }

    public partial class SensorPanel_PyroMini : MiddleClass
    {
        /// <summary>
        /// These shared objects outlive any single page: every page built in ChangePage receives
        /// the same instances, so lock state, unit choice and logged data persist across page
        /// switches.
        /// </summary>
        protected LockControl lockControl;
        protected Units units;
        protected DCC_Calibration_Parameters DCC_calparams;
        /// <summary>
        /// The page currently hosted; ChangePage removes and replaces it, and UpdateData forwards
        /// to it.
        /// </summary>
        UpdateableUserControl Page = null;

        /// <summary>
        /// At one point per one-second tick, 86400 points hold 24 hours of samples per series.
        /// </summary>
        const int MaxGraphPointCount = 86400;
        System.Windows.Forms.DataVisualization.Charting.Series unfiltered_series;
        System.Windows.Forms.DataVisualization.Charting.Series filtered_series;
        protected DataLogging logger;
        public GenericModbusDevice _device;
        /// <summary>
        /// Navigation history: PageIndex points at the current entry and is -1 before the first
        /// page; the array has room for 10 entries, indices 0 to 9.
        /// </summary>
        protected PageListItem[] PageList;
        protected int PageIndex;
        /// <summary>
        /// Number of points currently in each series, capped at MaxGraphPointCount.
        /// </summary>
        int pointcount;

        public override bool IsType(string id)
        {
            // Matches only the exact PyroMini id, using String.Compare's culture-sensitive,
            // case-sensitive comparison.
            if (String.Compare(id, OEM_Info.OEM.PyroMini) == 0)
                return true;
            return false;
        }
        public SensorPanel_PyroMini(GenericModbusDevice device)
        {
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();
            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];
            _device = device;
            unfiltered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            filtered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            units = new Units();
            logger = new DataLogging();
            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // Each logged parameter reads a named value from the device and takes the device's
            // RangeMin and RangeMax as its limits; these Get calls run only once, here.
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            // First navigation: PageIndex goes from -1 to 0 and the temperature page becomes the
            // base of the history.
            ChangePage(PageListItem.P_Temperature); // this is the current primary page index

        }
        public void ChangePage(PageListItem newpage) {
            // Back moves need enough history: from PageIndex 3, P_BackTwo lands on 1 and the page
            // stored there is rebuilt. A back request with too little history falls through to the
            // push branch. The exception is P_Previous at index 0 or below, which shows an error
            // and rebuilds the current page.
            if (PageIndex > 0 && newpage == PageListItem.P_Previous)
                PageIndex = PageIndex - 1;
            else if (PageIndex > 1 && newpage == PageListItem.P_BackTwo)
                PageIndex = PageIndex - 2;
            else if (PageIndex > 2 && newpage == PageListItem.P_BackThree)
                PageIndex = PageIndex - 3;
            else
                if (PageIndex <= 0 && newpage == PageListItem.P_Previous)
            {
                MessageBox.Show("Error changing page", OEM_Info.OEM.PyroMini, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
              
                // A push advances PageIndex and stores the request. A pushed back request then
                // matches no page below and is undone by the final branch.
                PageIndex = PageIndex + 1; ;
                PageList[PageIndex] = newpage;

            }
            // Every page branch follows the same pattern: remove the old Page (which disposes it),
            // build a fresh instance at the origin and add it. Pages therefore keep no state
            // between visits beyond the shared objects passed in.
            if (PageList[PageIndex] == PageListItem.P_Temperature) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Temperature(_device, new ChangePageDelegate(ChangePage), lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Emissivity)
            {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Emissivity(_device, new ChangePageDelegate(ChangePage),  units);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Processing) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Processing(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Graph) {
                if (Page != null) this.Controls.Remove(Page);
                // Receives the panel's own series objects, so the graph shows points collected
                // while it was not displayed.
                Page = new Panel_Graph(new ChangePageDelegate(ChangePage), unfiltered_series, filtered_series, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }   
            else if (PageList[PageIndex] == PageListItem.P_Calibration) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_CalibrationParams(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_TempDetailed) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Detailed(_device, new ChangePageDelegate(ChangePage), lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Settings) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Settings(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            } 
            else if (PageList[PageIndex] == PageListItem.P_Unlock)
            {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Unlock(new ChangePageDelegate(ChangePage), lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Password)
            {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_Password(new ChangePageDelegate(ChangePage), lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_SerialNo_FOV)
            {
                if (Page !=null) this.Controls.Remove(Page);
                Page = new Panel_SerialNo_FOV(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DataLogging)
            {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_DataLogging(new ChangePageDelegate(ChangePage), (DataLogging)logger);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_CalibrationSettings) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_CalibrationSettings(_device, new ChangePageDelegate(ChangePage));
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_4to20mA) {
                if (Page != null) this.Controls.Remove(Page);
                Page = new Panel_4to20mA(_device, new ChangePageDelegate(ChangePage), units);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else
            {
                // Unmatched entries, including pushed back requests, are popped again, so
                // PageIndex returns to the page still on screen.
                MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PageIndex--;
            }
        }

        public override void UpdateData()
        {
            // Without a page there is nothing to refresh; only the message box is shown.
            if (Page == null)
            {
                MessageBox.Show("Page not yet updateable", OEM_Info.OEM.PyroMini, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Refreshing is delegated to whichever page is currently hosted.
            Page.UpdateData();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // This cast assumes the device is a PelbemexPyroMini. Any other GenericModbusDevice
            // throws InvalidCastException here.
            PelbemexPyroMini device = (PelbemexPyroMini)_device;
            //The points need to be generated from a Datetime otherwise they stack on top of each other and disappear.
            DateTime today = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);
            // Both series share one timestamp per tick, truncated to the whole second: for
            // example, 12:00:05.734 becomes 12:00:05.000.
            unfiltered_series.Points.AddXY(today, device.data.Temperature);
            filtered_series.Points.AddXY(today, device.data.FilteredTemp);
            pointcount++;
            // After the 86400th add, one old point is dropped per tick, so each series stays at
            // 86400 points. pointcount is clamped so it cannot grow without limit.
            if (pointcount > MaxGraphPointCount)
            {
                // Removing index 0 drops the oldest point from each series, keeping a sliding
                // 24-hour window.
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }
            // The graph page receives the series only while it is the hosted page; other pages are
            // left untouched.
            if (Page.IsType("Panel_Graph")) (Page as Panel_Graph).UpdateGraph(unfiltered_series,filtered_series);

        }

    }
}
