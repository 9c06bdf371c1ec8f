/*
 * Starts a SimulatedSensor for one register map and address, then adds it through Ui.AddSensor
 * with either an adapter name or a sensor model. The tests check the temperature page that
 * results, the port scan, and the refusals of the connection and sensor lists. They also check
 * that readings are lost and come back with the sensor, and cover unit switching and CSV logging.
 * Tests that change static OEM fields or an environment variable restore them in finally, so later
 * tests see the defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OEM_Info;
using RalsaRo;
using Xunit;

namespace PelbeDex.Tests
{
    public class SensorTests
    {
        /// <summary>
        /// The address goes to AddSensor as text. Ui.Run's result is not asserted here, so the
        /// following Equal reports the actual label text when the wait runs out.
        /// </summary>
        static void ShowsFilteredTemperature(string map, int slave, string adapter, string model, string expected)
        {
            using (var sensor = new SimulatedSensor(map, slave))
            using (var splash = Ui.AddSensor(sensor.Port, adapter, model, slave.ToString()))
            {
                var page = Ui.Find<Panel_Temperature>(splash);
                Assert.NotNull(page);
                Ui.Run(splash, () => Ui.Text(page, "label1") == expected);
                Assert.Equal(expected, Ui.Text(page, "label1"));
            }
        }

        [Fact]
        public void PyroBusShowsItsFilteredTemperature() { ShowsFilteredTemperature("pyrobus", 1, "", OEM.PyroBus, "123.2°C"); }

        [Fact]
        public void PyroMiniShowsItsFilteredTemperature() { ShowsFilteredTemperature("pyromini", 1, "", OEM.PyroMini, "123.2°C"); }

        [Fact]
        public void PyroMiniBusShowsItsFilteredTemperature() { ShowsFilteredTemperature("pyrominibus", 7, "", OEM.PyroMiniBus, "123.2°C"); }

        /// <summary>
        /// The fibremini map reads 823.2°C, unlike the 123.2°C of the other maps.
        /// </summary>
        [Fact]
        public void FibreMiniShowsItsFilteredTemperature() { ShowsFilteredTemperature("fibremini", 1, "", OEM.FibreMini, "823.2°C"); }

        /// <summary>
        /// Adapter cases pass the adapter name and a null model. The extemp sensor answers at
        /// address 125 and the USB adapter case at 255.
        /// </summary>
        [Fact]
        public void ExTempAdapterShowsItsFilteredTemperature() { ShowsFilteredTemperature("extemp", 125, OEM.ExTemp, null, "123.2°C"); }

        [Fact]
        public void PyroMiniUsbAdapterShowsItsFilteredTemperature() { ShowsFilteredTemperature("pyrominibus", 255, OEM.PyroMiniUSB, null, "123.2°C"); }

        [Fact]
        public void Ci5344ShowsItsFilteredTemperatureUnderTheOemsName()
        {
            // Gives the OEM entry a name and marks it supported for this test only. The old name
            // and false are put back even when the check fails.
            string name = OEM.CI5344_Digi;
            OEM.CI5344_Digi = "OS-CI5344";
            OEM.CI5344_Digi_Supported = true;
            try { ShowsFilteredTemperature("ci5344", 1, "", OEM.CI5344_Digi, "123.2°C"); }
            finally
            {
                OEM.CI5344_Digi = name;
                OEM.CI5344_Digi_Supported = false;
            }
        }

        [Fact]
        public void ScanListsPortsAndNamesTheFtdiAdapters()
        {
            // The variable holds name=port pairs joined by ';'. The scan must list these two
            // first, each as "port\nname" with the name mapped to an OEM entry, and /dev/ttyUSB0
            // must also be listed.
            Environment.SetEnvironmentVariable("FTDI_ADAPTERS", "Loop Configuration Tool=/tmp/a;Examplo OS-MINIUSB=/tmp/b");
            try
            {
                using (var splash = new SplashScreen())
                {
                    Ui.Click(splash, "autodetectDeviceToolStripMenuItem_Click");
                    var list = Ui.Field<ListView>(Ui.Field<ConnectionList>(splash, "connection_list"), "listView1");
                    var texts = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                    Assert.Equal(new[] { "/tmp/a\n" + OEM.ExTemp, "/tmp/b\n" + OEM.PyroMiniUSB }, texts.Take(2));
                    Assert.Contains("/dev/ttyUSB0", texts);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("FTDI_ADAPTERS", null);
            }
        }

        [Fact]
        public void ReadingsTurnToDashesWhenTheSensorStopsAnsweringAndComeBack()
        {
            using (var sensor = new SimulatedSensor("pyrobus", 1))
            using (var splash = Ui.AddSensor(sensor.Port, "", OEM.PyroBus, "1"))
            {
                var page = Ui.Find<Panel_Temperature>(splash);
                Assert.True(Ui.Run(splash, () => Ui.Text(page, "label1") == "123.2°C"));

                // Pausing turns the reading into dashes within 30 seconds. Calling the page's
                // timer tick by hand then makes the label's background red.
                sensor.Pause();
                Assert.True(Ui.Run(splash, () => Ui.Text(page, "label1") == "------°C", 30));
                Ui.Click(page, "timer1_Tick");
                Assert.Equal(System.Drawing.Color.Red, page.Controls.Find("label1", true)[0].BackColor);

                // After resuming, the reading must return to 123.2°C within 30 seconds.
                sensor.Resume();
                Assert.True(Ui.Run(splash, () => Ui.Text(page, "label1") == "123.2°C", 30));
            }
        }

        [Fact]
        public void ClickingTheReadingSwitchesUnitsAndTheLogButtonWritesACsvLog()
        {
            using (var sensor = new SimulatedSensor("pyrobus", 1))
            using (var splash = Ui.AddSensor(sensor.Port, "", OEM.PyroBus, "1"))
            {
                var page = Ui.Find<Panel_Temperature>(splash);
                Assert.True(Ui.Run(splash, () => Ui.Text(page, "label1") == "123.2°C"));
                // 253.8°F is 123.2°C × 1.8 + 32, read after a short wait for the next poll.
                Ui.Click(page, "label1_Click");
                Ui.Run(splash, () => false, 0.3);
                Assert.Equal("253.8°F", Ui.Text(page, "label1"));

                var logger = Ui.Field<DataLogging>(page, "_logger");
                // The file name is freshly reserved and deleted, so the logger creates the file
                // itself.
                logger._FileName = Path.GetTempFileName();
                File.Delete(logger._FileName);
                // The first click starts logging and the second, about 2.6 seconds later, stops
                // it.
                Ui.Click(page, "LogButton_Click");
                Ui.Run(splash, () => false, 2.6);
                Ui.Click(page, "LogButton_Click");

                var lines = File.ReadAllLines(logger._FileName);
                File.Delete(logger._FileName);
                // Four header lines come first, then a units line in °F because of the unit
                // switch. The rows lie between the units line and the closing ",,ooOoo" line.
                Assert.Equal(OEM.ProgramName + " Sampled Data", lines[0]);
                Assert.StartsWith("Date:,", lines[1]);
                Assert.Equal("Time,Sample No.,Unfiltered Temperature,Filtered Temperature,Sensor Temperature,", lines[3]);
                Assert.Equal(",,°F,°F,°F,", lines[4]);
                // Drops the five header lines and the last line. About 2.6 seconds of logging
                // gives two to four rows. Each row ends in 123.4, 123.2 and 25.3°C converted to
                // 254.1, 253.8 and 77.5°F.
                var rows = lines.Skip(5).Take(lines.Length - 6).ToList();
                Assert.InRange(rows.Count, 2, 4);
                Assert.All(rows, r => Assert.EndsWith(",254.1,253.8,77.5,", r));
                Assert.Equal(",,ooOoo", lines.Last());
            }
        }

        [Fact]
        public void ConnectionAndSensorListsRefuseNoSelectionAndBadAddresses()
        {
            // Counts calls of the callback given to ShowForm. The count must stay zero because
            // every press below is refused.
            int added = 0;
            var ports = new ConnectedPort[0];
            var connections = new ConnectionList();
            // A connection list with one port and nothing selected refuses the press.
            connections.ShowForm((d, p) => added++, new[] { new PortInfo("", "/tmp/none", null) }, ref ports);
            Assert.Equal(new[] { "Select a sensor" }, Ui.Messages(() => Ui.Click(connections, "bitmapButton1_Click")));
            connections.Dispose();

            var sensors = new SensorList();
            sensors.ShowForm((d, p) => added++, new PortInfo("", "/tmp/none", null), ref ports);
            var list = Ui.Field<ListView>(sensors, "listView1");
            var address = Ui.Field<TextBox>(sensors, "textBox1");

            Assert.Equal(new[] { "Select a sensor" }, Ui.Messages(() => Ui.Click(sensors, "bitmapButton1_Click")));
            list.Items[0].Selected = true;
            // Empty, non-numeric, 0 and 256 are each refused with the same message, which bounds
            // the address to 1–255.
            foreach (var text in new[] { "", "abc", "0", "256" })
            {
                address.Text = text;
                Assert.Equal(new[] { "Enter an address in the range 1 - 255" }, Ui.Messages(() => Ui.Click(sensors, "bitmapButton1_Click")));
            }
            Assert.Equal(0, added);
            sensors.Dispose();

            // With PyroMini support turned off the sensor list is built again. Selecting the
            // ExTemp entry disables the address box, and selecting the fourth item enables it. The
            // flag is set back in finally.
            OEM.PyroMini_Supported = false;
            sensors = new SensorList();
            try
            {
                sensors.ShowForm((d, p) => added++, new PortInfo("", "/tmp/none", null), ref ports);
                list = Ui.Field<ListView>(sensors, "listView1");
                list.Items.Cast<ListViewItem>().First(i => i.Text == OEM.ExTemp).Selected = true;
                Assert.False(Ui.Field<TextBox>(sensors, "textBox1").Enabled);
                list.SelectedItems[0].Selected = false;
                list.Items[3].Selected = true;
                Assert.True(Ui.Field<TextBox>(sensors, "textBox1").Enabled);
            }
            finally
            {
                OEM.PyroMini_Supported = true;
                sensors.Dispose();
            }
        }
    }
}
