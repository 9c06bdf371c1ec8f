/*
 * Hosts one device page at a time for an ExTemp sensor, with a history of visited pages so that
 * back navigation can work. ChangePage pushes a page onto, or pops pages off, PageList. It then
 * removes the old page control, which the ControlRemoved handler disposes, and adds a freshly
 * built one at the origin. A one-second timer samples the unfiltered and filtered temperatures
 * into two chart series that the panel owns, and hands them to the graph page when it is shown.
 * Units keeps the shared °C/°F display choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public partial class SensorPanel_ExTemp : MiddleClass
    {
        /// <summary>
        /// At the designer's 1000 ms timer interval, 86400 points is one sample per second for 24
        /// hours.
        /// </summary>
        private const int MaxGraphPointCount = 86400;
        
        // Add pages to this list and to the "void ChangePage(PageListItem newpage)".
        protected LockControl lockControl;
        /// <summary>
        /// One instance is given to the temperature, emissivity, 4-20 mA, graph and detailed pages
        /// and to every log parameter, so they all share one unit choice.
        /// </summary>
        protected Units units;
        /// <summary>
        /// Built when the first DCC calibration step is entered, and handed on to the second step.
        /// </summary>
        protected DCC_Calibration_Parameters DCC_calparams;

        /// <summary>
        /// The page currently shown; the constructor sets it before the timer can tick.
        /// </summary>
        private UpdateableUserControl Page;
        /// <summary>
        /// Both series belong to the panel, not to the graph page, so the sample history survives
        /// page changes.
        /// </summary>
        private Series unfiltered_series;
        private Series filtered_series;
        protected DataLogging logger;
        public GenericModbusDevice _device;
        /// <summary>
        /// Navigation history, valid from index 0 to PageIndex and holding up to ten entries; slots
        /// above PageIndex are stale until a push overwrites them.
        /// </summary>
        protected PageListItem[] PageList;
        /// <summary>
        /// -1 means the history is empty.
        /// </summary>
        protected int PageIndex;
        /// <summary>
        /// Number of points in each series, held at MaxGraphPointCount once the series are full.
        /// </summary>
        private int pointcount;

        /// <summary>
        /// String.Compare is case- and culture-sensitive, so only an exact match with the OEM
        /// ExTemp id returns true.
        /// </summary>
        public override bool IsType(string id)
        {
            if (String.Compare(id, OEM_Info.OEM.ExTemp) == 0)
                return (true);
            else
                return (false);
        }

        public SensorPanel_ExTemp(GenericModbusDevice device) : base()
        {
            // This starts the enabled timer, but ticks arrive through the message loop, so none
            // can run before this constructor finishes.
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();
            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];
            _device = device;

            this.unfiltered_series = new Series();
            this.filtered_series = new Series();
            units = new Units();
            logger = new DataLogging();

            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // Each parameter names a device value and uses the device's RangeMin and RangeMax as
            // its bounds.
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));

            // Pushes the temperature page at index 0 and shows it.
            ChangePage(PageListItem.P_Temperature);
        }

        // Any extra pages created (currently not Main page) must be added to this
        public void ChangePage(PageListItem newpage)
        {
            // Back moves pop one, two or three entries only if that much history exists. Otherwise
            // the request is pushed like a page. For example, P_BackTwo at PageIndex 1 is pushed
            // at index 2, falls through to the not-implemented branch, and is undone there, so
            // PageIndex ends at 1 again.
            if ((PageIndex > 0) && (newpage == PageListItem.P_Previous))
                PageIndex--;
            else if ((PageIndex > 1) && (newpage == PageListItem.P_BackTwo))
                PageIndex -= 2;
            else if ((PageIndex > 2) && (newpage == PageListItem.P_BackThree))
                PageIndex -= 3;
            else if ((PageIndex <= 0) && (newpage == PageListItem.P_Previous))
            {
                // PageIndex is left unchanged, so the code below rebuilds the page already at the
                // current index.
                MessageBox.Show("Error changing page", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // A push overwrites any stale entry left by an earlier back move.
                PageIndex++;
                PageList[PageIndex] = newpage;
            }

            // Each branch builds a new page instead of reusing one, so page state does not carry
            // over between visits.
            if (PageList[PageIndex] == PageListItem.P_Temperature)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Temperature(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Emissivity)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Emissivity(_device, ChangePage, units);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_4to20mA)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_4to20mA(_device, ChangePage, units);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Processing)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Processing(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Graph)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Graph(ChangePage, unfiltered_series, filtered_series, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DCC)
            {
                // Puts the device into Normal mode before the DCC parameters page opens.
                if (Page != null)
                    this.Controls.Remove(Page);
                ((PelbemexExTemp)_device).WriteMode(PelbemexModbusDevice.mode_t.Normal);
                Page = new Panel_DCCParams(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Calibration)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_CalibrationParams(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_TempDetailed)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Detailed(_device, ChangePage, lockControl, units, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Settings)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Settings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Unlock)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Unlock(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_Password)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_Password(ChangePage, lockControl);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DCC_Calibration1)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                // DACA_Lo and DACA_Hi are copied from the device's calibration data into new
                // parameters for this run; the device is then switched to 4 mA calibration output.
                PelbemexExTemp device = (PelbemexExTemp)_device;
                DCC_calparams = new DCC_Calibration_Parameters(device.caldata.DACA_Lo, device.caldata.DACA_Hi);
                device.WriteMode(PelbemexModbusDevice.mode_t.Cal_4mA);
                Page = new Panel_DCC_Calibration1(_device, ChangePage, DCC_calparams);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DCC_Calibration2)
            {
                // The second step uses 20 mA output and reuses DCC_calparams from the first step,
                // so the first step must be visited first.
                if (Page != null)
                    this.Controls.Remove(Page);
                ((PelbemexExTemp)_device).WriteMode(PelbemexModbusDevice.mode_t.Cal_20mA);
                Page = new Panel_DCC_Calibration2(_device, ChangePage, DCC_calparams);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_SerialNo_FOV)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_SerialNo_FOV(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DataLogging)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_DataLogging(ChangePage, logger);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_CalibrationSettings)
            {
                if (Page != null)
                    this.Controls.Remove(Page);
                Page = new Panel_CalibrationSettings(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                this.Controls.Add(Page);
            }
            else
            {
                // The unknown entry is popped again and the old page stays shown, because nothing
                // was removed.
                MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PageIndex--;
                return;
            }
        }

        /// <summary>
        /// Data refresh goes to whichever page is shown.
        /// </summary>
        public override void UpdateData()
        {
            if (Page == null)
            {
                MessageBox.Show("Page not yet updateable", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Page.UpdateData();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            PelbemexExTemp device = (PelbemexExTemp)_device;
            // Integer division drops the fraction of a second, e.g. 12:00:05.734 becomes 12:00:05,
            // so each sample falls on a whole-second X value.
            DateTime t = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);

            unfiltered_series.Points.AddXY(t, device.data.Temperature);
            filtered_series.Points.AddXY(t, device.data.FilteredTemp);

            // Past the limit, the oldest point is dropped from both series together so their
            // points stay paired, and the count is held at the cap.
            pointcount++;
            if (pointcount > MaxGraphPointCount)
            {
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }
            
            // The series fill on every tick, but the chart is redrawn only while the graph page is
            // shown.
            if (Page.IsType("Panel_Graph"))
                ((Panel_Graph)Page).UpdateGraph(unfiltered_series, filtered_series);
        }


    }

    /// <summary>
    /// Temperatures are held in °C. Format and DeFormat convert to and from the display unit, and
    /// the Diff variants scale intervals without the 32 offset.
    /// </summary>
    public class Units
    {
        protected bool _degC;

        public Units()
        {
            // Display starts in °C.
            _degC = true;
        }

        public void Toggle()
        {
            if (_degC == true)
                _degC = false;
            else
                _degC = true;
        }

        /// <summary>
        /// Converts whatever the current mode is, e.g. 100 becomes 212.
        /// </summary>
        public float ToDegF(float TempC)
        {
            return (TempC * 9 / 5) + 32;
        }
        
        public bool IsDegC()
        {
            return _degC;
        }

        public float Format(float TempC)
        {
            if (_degC == true)
                return TempC;

            return (TempC * 9 / 5) + 32;
        }

        /// <summary>
        /// Inverse of Format in °F mode, e.g. (212 - 32) / 9 * 5 = 100.
        /// </summary>
        public float DeFormat(float Temp)
        {
            if (_degC == true)
                return Temp;

            return (Temp - 32) / 9 * 5;
        }

        /// <summary>
        /// For differences only the scale applies, e.g. a 10 °C span becomes 18 °F.
        /// </summary>
        public float FormatDiff(float TempC)
        {
            if (_degC == true)
                return TempC;

            return TempC * 9 / 5;
        }

        /// <summary>
        /// Inverse of FormatDiff, e.g. 18 becomes 10.
        /// </summary>
        public float DeFormatDiff(float Temp)
        {
            if (_degC == true)
                return Temp;

            return Temp / 9 * 5;
        }

        public string UnitString()
        {
            if (_degC == true)
                return "°C";
            else
                return "°F";
        }
    }

}
