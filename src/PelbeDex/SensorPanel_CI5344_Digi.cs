/*
 * Shows one device page at a time in a 640x480 panel and keeps a history of visited pages, so a
 * page can step back one, two or three places. The constructor builds the state that pages share:
 * lock state, units, a logger of three device readings and two chart series. It then shows the
 * temperature page. Each ChangePage call builds a fresh page, hands it the shared objects it needs
 * and swaps it in, so a page keeps no state of its own between visits. A one-second timer samples
 * the device into the series whatever page is shown, and passes them on only while the graph page
 * is current.
 */
using RalsaRo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace PelbeDex
{
    public class SensorPanel_CI5344_Digi : MiddleClass
    {
        /// <summary>
        /// Point cap for each chart series: 60 * 60 * 24 = 86400, which is one day of history at
        /// one sample per 1000 ms timer tick.
        /// </summary>
        private const int MaxGraphPointCount = 60 * 60 * 24;
        /// <summary>
        /// The same instance goes to the temperature, detailed, unlock and password pages, so lock
        /// state carries across page switches.
        /// </summary>
        protected LockControl lockControl;
        protected Units units;
        /// <summary>
        /// The page on screen; each ChangePage that reaches a known page replaces it with a new
        /// instance.
        /// </summary>
        private UpdateableUserControl Page;
        /// <summary>
        /// Both series are built once and handed to every new graph page, so the sampled history
        /// outlives any one graph page.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Series unfiltered_series;
        private System.Windows.Forms.DataVisualization.Charting.Series filtered_series;
        protected DataLogging logger;
        public GenericModbusDevice _device;
        /// <summary>
        /// History of visited pages, where PageList[PageIndex] is the page on screen; it has ten
        /// slots, indexes 0 to 9.
        /// </summary>
        protected PageListItem[] PageList;
        /// <summary>
        /// -1 until the constructor's first ChangePage moves it to 0.
        /// </summary>
        protected int PageIndex;
        /// <summary>
        /// Points currently in each series; timer1_Tick counts it up and holds it at
        /// MaxGraphPointCount once the cap is reached.
        /// </summary>
        private int pointcount;
        private IContainer components;
        private Timer timer1;

        /// <summary>
        /// The timer is created inside components so that Dispose releases it.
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
            // SensorPanel_CI5344_Digi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SensorPanel_CI5344_Digi";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// True only for the exact, case-sensitive id "CI5344"; a null id compares below it and
        /// gives false.
        /// </summary>
        public override bool IsType(string id)
        {
            return string.Compare(id, "CI5344") == 0 ? true : false;
        }

        public SensorPanel_CI5344_Digi(GenericModbusDevice device)
        {
            InitializeComponent();
            // A page that ChangePage takes off the panel is disposed, with its handles and timers.
            ControlRemoved += (sender, e) => e.Control.Dispose();
            // The shared objects must exist before the closing ChangePage, which passes
            // lockControl, units and logger to the temperature page.
            lockControl = new LockControl();
            PageIndex = -1;
            PageList = new PageListItem[10];
            _device = device;

            unfiltered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            filtered_series = new System.Windows.Forms.DataVisualization.Charting.Series();
            units = new Units();
            logger = new DataLogging();
            logger.SetTitle(OEM_Info.OEM.ProgramName + " Sampled Data");
            // Each logged value is read from the device by its key, and all three take their
            // bounds from the device's RangeMin and RangeMax, read here.
            logger.AddParameter(new FloatLogParameter("Unfiltered Temperature", "{0:F1}", _device, "Temperature", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Filtered Temperature", "{0:F1}", _device, "FilteredTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));
            logger.AddParameter(new FloatLogParameter("Sensor Temperature", "{0:F1}", _device, "SensorTemp", (float)_device.Get("RangeMin"), (float)_device.Get("RangeMax"), false, units, false));


            // First push: PageIndex goes from -1 to 0 and PageList[0] becomes P_Temperature.
            ChangePage(PageListItem.P_Temperature);

        }
        /// <summary>
        /// P_Previous, P_BackTwo and P_BackThree move back 1, 2 or 3 entries when the history is
        /// deep enough, and any other value is pushed. The entry then at PageIndex is rebuilt as a
        /// new page. Example: with history [Temperature, Settings, Emissivity] at index 2,
        /// P_BackTwo sets index 0, and a new temperature page replaces the emissivity page.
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
                // PageIndex stays at 0 here, so the code below rebuilds the current page as a new
                // instance.
                System.Windows.Forms.MessageBox.Show("Error changing page", "CI5344", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // A P_BackTwo or P_BackThree with too short a history also lands here. It is
                // pushed, matches no page below, and the last branch pops it again.
                PageIndex++;
                PageList[PageIndex] = newpage;
            }
            // Each branch removes the old page first, which disposes it through the ControlRemoved
            // handler. It then adds the new page at the panel's top-left.
            if (PageList[PageIndex] == PageListItem.P_Temperature)
            {
                if (Page != null)
                { Controls.Remove(Page); }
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
                // The graph page gets the live series objects that timer1_Tick keeps filling.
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
                // The unlock and password pages get only the navigation callback and lockControl,
                // not the device.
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
            else if (PageList[PageIndex] == PageListItem.P_ModbusAddress)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_Modbus(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else if (PageList[PageIndex] == PageListItem.P_DCC)
            {
                if (Page != null)
                { Controls.Remove(Page); }
                Page = new Panel_DCCParams(_device, ChangePage);
                Page.Location = new System.Drawing.Point(0, 0);
                Controls.Add(Page);
            }
            else
            {
                // For an unknown page, the previous page stays on screen and PageIndex-- undoes
                // the push; the next push overwrites the stale slot.
                System.Windows.Forms.MessageBox.Show("Page not yet implemented", OEM_Info.OEM.ExTemp, MessageBoxButtons.OK, MessageBoxIcon.Error);
                PageIndex--;
            }
        }

        public override void UpdateData()
        {
            if (Page == null)
            {
                // Page is null only if no page was ever built, because ChangePage assigns only new
                // instances.
                System.Windows.Forms.MessageBox.Show("Page not yet updateable", "CI5344", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Page.UpdateData();

        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Requires the device passed to the constructor to be a PelbemexCI5344_Digi; any other
            // type throws on the first tick.
            PelbemexCI5344_Digi d = (PelbemexCI5344_Digi)_device;
            // Cuts the clock to whole seconds by integer division of ticks, so 12:00:05.734
            // becomes 12:00:05.000.
            DateTime now = new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, DateTimeKind.Local);


            // Both series gain a point on every tick whatever page is shown, so the graph already
            // has history when it is opened.
            unfiltered_series.Points.AddXY(now, d.data.Temperature);
            filtered_series.Points.AddXY(now, d.data.FilteredTemp);

            pointcount++;
            // Past the cap, the oldest point of each series is dropped and the count is held at
            // the cap. For example, tick 86401 removes the first point, leaving 86400.
            if (pointcount > MaxGraphPointCount)
            {
                unfiltered_series.Points.RemoveAt(0);
                filtered_series.Points.RemoveAt(0);
                pointcount = MaxGraphPointCount;
            }
            // Only the graph page, while it is shown, is passed the updated series.
            if (Page.IsType("Panel_Graph"))
            {
                (Page as Panel_Graph).UpdateGraph(unfiltered_series, filtered_series);
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components holds timer1, so disposing it stops sampling along with the panel.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
