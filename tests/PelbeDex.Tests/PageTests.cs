/*
 * Drives the sensor panel's pages through a Rig built for one sensor family. Pages are opened with
 * rig.Open, and buttons are pressed by calling their click handlers through Ui. Each test starts
 * from the temperature page, moves to a child page, acts on it, then checks the page that follows
 * or the values it shows. Waits go through rig.Run, which returns whether its condition came true
 * within the given seconds. A condition that is never true only lets time pass.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalsaRo;
using Xunit;

namespace PelbeDex.Tests
{
    /// <summary>
    /// Lock, password, settings, calibration settings, detailed view, graph and data logging
    /// pages, reached from the temperature page of an added sensor.
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// Searches the page's whole control tree by name and takes the first match, so a name that
        /// is not found throws instead of giving null.
        /// </summary>
        static Control Button(Control page, string name) { return page.Controls.Find(name, true)[0]; }

        [Fact]
        public void PasswordUnlocksSettingsSetsANewPasswordAndLockingDisablesThem()
        {
            using (var rig = new Rig("pyrobus"))
            {
                var temperature = Ui.Find<Panel_Temperature>(rig.Panel);
                // The rig starts locked, so the settings button is disabled.
                Assert.False(Button(temperature, "settingsButton").Enabled);

                // While locked, the unlock page's lock button leads to the password page. There
                // "0000" is refused with exactly one message, and "1234" unlocks, which enables
                // the settings button.
                Ui.Click(temperature, "unlockButton_Click");
                Ui.Click(Ui.Find<Panel_Unlock>(rig.Panel), "lockButton_Click");
                var password = Ui.Find<Panel_Password>(rig.Panel);
                Ui.Type(password, "textBox1", "0000");
                Assert.Equal(new[] { "Incorrect password" }, Ui.Messages(() => Ui.Click(password, "button2_Click")));
                Ui.Type(password, "textBox1", "1234");
                Ui.Click(password, "button2_Click");
                Assert.True(Button(Ui.Find<Panel_Temperature>(rig.Panel), "settingsButton").Enabled);

                // Once unlocked, the password button opens the same password page, and what is
                // typed there becomes the new password, here "abcd".
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Panel), "unlockButton_Click");
                Ui.Click(Ui.Find<Panel_Unlock>(rig.Panel), "passwordButton_Click");
                password = Ui.Find<Panel_Password>(rig.Panel);
                Ui.Type(password, "textBox1", "abcd");
                Ui.Click(password, "button2_Click");

                // The same lock button, pressed while unlocked, locks straight away with no
                // password page and disables settings again.
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Panel), "unlockButton_Click");
                Ui.Click(Ui.Find<Panel_Unlock>(rig.Panel), "lockButton_Click");
                Assert.False(Button(Ui.Find<Panel_Temperature>(rig.Panel), "settingsButton").Enabled);

                // Locked again, the old "1234" must now be refused and only "abcd" unlocks, which
                // shows the new password was kept.
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Panel), "unlockButton_Click");
                Ui.Click(Ui.Find<Panel_Unlock>(rig.Panel), "lockButton_Click");
                password = Ui.Find<Panel_Password>(rig.Panel);
                Ui.Type(password, "textBox1", "1234");
                Assert.Equal(new[] { "Incorrect password" }, Ui.Messages(() => Ui.Click(password, "button2_Click")));
                Ui.Type(password, "textBox1", "abcd");
                Ui.Click(password, "button2_Click");
                Assert.True(Button(Ui.Find<Panel_Temperature>(rig.Panel), "settingsButton").Enabled);
            }
        }

        /// <summary>
        /// These are parallel arrays: the button at each index opens the page type at the same
        /// index of its partner array. OpenEach relies on that order, and the expected strings in
        /// the theory are these indices.
        /// </summary>
        static readonly Type[] SettingsPages = { typeof(Panel_Emissivity), typeof(Panel_4to20mA), typeof(Panel_Processing), typeof(Panel_DataLogging), typeof(Panel_Modbus), typeof(Panel_CalibrationSettings) };
        static readonly string[] SettingsButtons = { "emissivityButton", "mAButton", "processingButton", "loggingButton", "modbusButton", "calibrationButton" };
        static readonly Type[] CalibrationPages = { typeof(Panel_CalibrationParams), typeof(Panel_SerialNo_FOV), typeof(Panel_DCCParams) };
        static readonly string[] CalibrationButtons = { "calibrationButton", "serialButton", "dccButton" };

        /// <summary>Clicks every shown button of the page, checks the page it opens and exits back.</summary>
        static string OpenEach(Rig rig, Type menu, string[] buttons, Type[] pages)
        {
            // Appends the index of each visible button as a digit, so pyrobus's "0235" means the
            // emissivity, processing, logging and calibration buttons are offered. One digit per
            // index only works while there are fewer than ten buttons.
            string shown = "";
            for (int i = 0; i < buttons.Length; i++)
            {
                // The menu is looked up again on every pass instead of being kept. The check after
                // each exit requires it to be present again.
                var page = Find(rig, menu);
                if (!Button(page, buttons[i]).Visible) continue;
                shown += i;
                Ui.Click(page, buttons[i] + "_Click");
                var opened = Find(rig, pages[i]);
                Assert.NotNull(opened);
                // button1_Click is the exit on every page opened here, and it must dispose the
                // page.
                Ui.Click(opened, "button1_Click");
                Assert.True(opened.IsDisposed);
                Assert.NotNull(Find(rig, menu));
            }
            return shown;
        }

        /// <summary>
        /// Looks only at the top-level controls of the rig's panel and matches the exact type, not
        /// subclasses. Returns null when no control matches.
        /// </summary>
        static Control Find(Rig rig, Type type)
        {
            return rig.Panel.Controls.Cast<Control>().FirstOrDefault(c => c.GetType() == type);
        }

        /// <summary>
        /// Each row gives the family, the settings buttons shown and the calibration buttons shown.
        /// Only extemp and ci5344 offer index 2 of the calibration menu, the DCC page.
        /// </summary>
        [Theory]
        [InlineData("pyrobus", "0235", "01")]
        [InlineData("extemp", "01235", "012")]
        [InlineData("ci5344", "02345", "012")]
        [InlineData("pyromini", "01235", "01")]
        [InlineData("pyrominibus", "02345", "01")]
        [InlineData("fibremini", "01235", "01")]
        public void SettingsOfferThePagesTheSensorsPanelHandles(string family, string settings, string calibration)
        {
            using (var rig = new Rig(family))
            {
                rig.Open<Panel_Settings>(PageListItem.P_Settings);
                Assert.Equal(settings, OpenEach(rig, typeof(Panel_Settings), SettingsButtons, SettingsPages));
                // The calibration menu is one of the settings pages, so it is opened directly
                // after the settings pass. Its own exit must return to the settings menu.
                rig.Open<Panel_CalibrationSettings>(PageListItem.P_CalibrationSettings);
                Assert.Equal(calibration, OpenEach(rig, typeof(Panel_CalibrationSettings), CalibrationButtons, CalibrationPages));
                Ui.Click(Find(rig, typeof(Panel_CalibrationSettings)), "button1_Click");
                Assert.NotNull(Find(rig, typeof(Panel_Settings)));
            }
        }

        [Fact]
        public void DetailedViewShowsTheReadingsInTheDisplayUnitAndCalibrationWhileUnlocked()
        {
            using (var rig = new Rig("pyromini"))
            {
                // On pyromini while locked, the readings show in °C with one decimal and
                // emissivity with three. The CJTemp and Gain labels are not on the page at all.
                var page = rig.Open<Panel_Detailed>(PageListItem.P_TempDetailed);
                // Lets a poll reach the page before its labels are read.
                rig.Run(() => false, 0.3);
                Assert.Equal(new[] { "123.4°C", "123.2°C", "25.3°C", "130.1°C", "118.2°C", "123.6°C", "30.1°C", "0.900" },
                    new[] { "Temperature", "FilteredTemp", "SensorTemp", "MaxTemp", "MinTemp", "AverageTemp", "PCBTemp", "Emissivity" }.Select(n => Ui.Text(page, n)));
                Assert.Empty(page.Controls.Find("CJTemp", true));
                Assert.Empty(page.Controls.Find("Gain", true));

                // Clicking the reading on the temperature page switches to Fahrenheit. Unlocking
                // is done by setting the lock control directly, without the password page.
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Open<Panel_Temperature>(PageListItem.P_Previous)), "label1_Click");
                Ui.Field<LockControl>(rig.Panel, "lockControl").Unlocked = true;
                page = rig.Open<Panel_Detailed>(PageListItem.P_TempDetailed);
                rig.Run(() => false, 0.3);
                // The filtered 123.2°C now shows as 253.8°F (123.2 × 1.8 + 32 = 253.76), and the
                // unlocked page adds Gain.
                Assert.Equal("253.8°F", Ui.Text(page, "FilteredTemp"));
                Assert.Equal("1.0000", Ui.Text(page, "Gain"));

                // With the sensor paused, the filtered reading must turn to dashes within 30
                // seconds.
                rig.Sensor.Pause();
                Assert.True(rig.Run(() => Ui.Text(page, "FilteredTemp") == "------", 30));
                rig.Sensor.Resume();
            }
        }

        [Fact]
        public void GraphGrowsWithTheReadingsCollectedEachSecond()
        {
            using (var rig = new Rig("pyrobus"))
            {
                var page = rig.Open<Panel_Graph>(PageListItem.P_Graph);
                var chart = Ui.Field<System.Windows.Forms.DataVisualization.Charting.Chart>(page, "chart1");
                // Counts the points already plotted, then allows up to five seconds for at least
                // two more.
                int before = chart.Series[0].Points.Count;
                Assert.True(rig.Run(() => chart.Series[0].Points.Count >= before + 2, 5));
                // Series 0 holds the unfiltered 123.4 and series 1 the filtered 123.2, compared to
                // three decimals; label1 shows the unit.
                Assert.Equal(123.4, chart.Series[0].Points.Last().YValues[0], 3);
                Assert.Equal(123.2, chart.Series[1].Points.Last().YValues[0], 3);
                Assert.Equal("°C", Ui.Text(page, "label1"));
            }
        }

        [Fact]
        public void DataLoggingSettingsDriveTheLogButtonAndAScheduledStart()
        {
            using (var rig = new Rig("pyrobus"))
            {
                var logger = Ui.Field<DataLogging>(rig.Panel, "logger");
                // A temp file name is reserved, then deleted so that the logger has to create the
                // file itself.
                string file = Path.GetTempFileName();
                File.Delete(file);

                var page = rig.Open<Panel_DataLogging>(PageListItem.P_DataLogging);
                Ui.Type(page, "textBox2", "x");
                // A non-number sample count is refused, then a zero period is refused. After both
                // refusals the logger still holds 60 samples at 1 second, so a refused save stores
                // neither field.
                Assert.Equal(new[] { "The number of samples must be a whole number, 0 or more" }, Ui.Messages(() => Ui.Click(page, "button2_Click")));
                Ui.Type(page, "textBox2", "5");
                Ui.Type(page, "textBox3", "0");
                Assert.Equal(new[] { "The sample period must be a whole number of seconds, 1 or more" }, Ui.Messages(() => Ui.Click(page, "button2_Click")));
                Assert.Equal(new[] { 60, 1 }, new[] { logger._NoOfSamples, logger._SamplePeriod });

                // Five samples every 2 seconds are saved to the temp file. Logging is started from
                // the temperature page and must stop on its own within 15 seconds.
                Ui.Type(page, "textBox1", file);
                Ui.Type(page, "textBox3", "2");
                Ui.Click(page, "button2_Click");
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Panel), "LogButton_Click");
                Assert.True(rig.Run(() => !logger.IsLogging(), 15));
                // Skips the five header lines and parses the time in the first column of five
                // rows. Each gap between neighbouring rows must be 1 to 3 seconds around the 2
                // second period.
                var rows = File.ReadAllLines(file).Skip(5).Take(5).Select(r => TimeSpan.Parse(r.Split(',')[0])).ToList();
                Assert.Equal(5, rows.Count);
                Assert.All(rows.Skip(1).Zip(rows, (b, a) => (b - a).TotalSeconds), gap => Assert.InRange(gap, 1, 3));
                Assert.Equal(",,ooOoo", File.ReadAllLines(file).Last());
                File.Delete(file);

                // Choosing the scheduled start with a time 3 seconds ahead makes the temperature
                // page show pictureBox2 and disable the log button while it waits. Logging must
                // then begin within 10 seconds, and the test finishes it by hand.
                page = rig.Open<Panel_DataLogging>(PageListItem.P_DataLogging);
                ((RadioButton)page.Controls.Find("radioButton2", true)[0]).Checked = true;
                ((DateTimePicker)page.Controls.Find("dateTimePicker1", true)[0]).Value = DateTime.Now.AddSeconds(3);
                Ui.Click(page, "button2_Click");
                var temperature = Ui.Find<Panel_Temperature>(rig.Panel);
                rig.Run(() => false, 0.3);
                Assert.True(Ui.Field<PictureBox>(temperature, "pictureBox2").Visible);
                Assert.False(Button(temperature, "LogButton").Enabled);
                Assert.True(rig.Run(() => logger.IsLogging(), 10));
                logger.FinishLogging();
                File.Delete(file);
            }
        }
    }
}
