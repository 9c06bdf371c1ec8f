/*
 * Writes settings through each settings page of a Rig for one sensor family. Each test checks up
 * to three results: the registers of the simulated sensor, the value the panel's device object
 * returns from Get, and the value shown when the page is reopened. Register numbers and scalings
 * differ by family, so most tests are theories whose rows give register numbers. RegisterMapped
 * separates families that store flags as whole words and gain as floats from those that use bit
 * flags and scaled integers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RalsaRo;
using Xunit;

namespace PelbeDex.Tests
{
    /// <summary>
    /// The pages that write the sensor's settings, each through the page as the sensor panel
    /// joins it, seen in the sensor's memory and shown back after the next poll.
    /// </summary>
    public class SettingsPageTests
    {
        /// <summary>
        /// These three families keep flags as whole values, range limits one register apart, and
        /// gain and offset as floats. The rest use bits within a word, two registers between range
        /// limits, and integers scaled by 10000.
        /// </summary>
        static bool RegisterMapped(string family) { return family == "pyrominibus" || family == "fibremini" || family == "ci5344"; }

        /// <summary>
        /// Each row gives the family and the registers for emissivity, reflected temperature and
        /// the compensation flag.
        /// </summary>
        [Theory]
        [InlineData("pyrobus", 26, 18, 20)]
        [InlineData("pyromini", 20, 22, 24)]
        [InlineData("extemp", 20, 22, 24)]
        [InlineData("pyrominibus", 7, 6, 5)]
        [InlineData("fibremini", 8, 7, 6)]
        [InlineData("ci5344", 8, 7, 6)]
        public void EmissivityReflectedTemperatureAndCompensationAreWrittenAndShownBack(string family, int emissivity, int reflected, int compensation)
        {
            using (var rig = new Rig(family))
            {
                var page = rig.Open<Panel_Emissivity>(PageListItem.P_Emissivity);
                // 0.95 is stored as 9500, scaled by 10000. -5 is stored in tenths as -50 and read
                // back as a signed short.
                Ui.Type(page, "textBox1", "0.95");
                Ui.Type(page, "textBox2", "-5");
                ((CheckBox)page.Controls.Find("checkBox1", true)[0]).Checked = true;
                // Only ci5344 shows the transmissivity box, and its 0.8 must land as 8000 in word
                // 9.
                bool transmissivity = page.Controls.Find("textBox3", true)[0].Visible;
                Assert.Equal(family == "ci5344", transmissivity);
                if (transmissivity) Ui.Type(page, "textBox3", "0.8");
                Ui.Click(page, "button2_Click");

                // The compensation flag is the whole word equal to 1 on register-mapped families,
                // and bit 0x80 of the word elsewhere.
                Func<bool> on = () => RegisterMapped(family) ? rig.Sensor.Word(compensation) == 1 : (rig.Sensor.Word(compensation) & 0x80) != 0;
                Assert.True(rig.Run(() => rig.Sensor.Word(emissivity) == 9500 && (short)rig.Sensor.Word(reflected) == -50 && on()
                    && (!transmissivity || rig.Sensor.Word(9) == 8000)));
                Assert.True(rig.Run(() => Convert.ToInt32(rig.Device.Get("ReflectedOnOff")) == 1));

                // Reopening shows emissivity with three decimals and the reflected temperature
                // with one.
                page = rig.Open<Panel_Emissivity>(PageListItem.P_Emissivity);
                Assert.Equal("0.950", Ui.Text(page, "textBox1"));
                Assert.Equal("-5.0", Ui.Text(page, "textBox2"));
                Assert.True(((CheckBox)page.Controls.Find("checkBox1", true)[0]).Checked);
            }
        }

        /// <summary>
        /// Each row gives the family, the register of the 4 mA temperature, and the two limits
        /// typed.
        /// </summary>
        [Theory]
        [InlineData("pyromini", 30, "-20", "500")]
        [InlineData("extemp", 30, "-20", "500")]
        [InlineData("fibremini", 9, "300", "1500")]
        public void TemperatureRangeIsWrittenAndShownBack(string family, int low, string from, string to)
        {
            using (var rig = new Rig(family))
            {
                var page = rig.Open<Panel_4to20mA>(PageListItem.P_4to20mA);
                Ui.Type(page, "textBox1", from);
                Ui.Type(page, "textBox2", to);
                Ui.Click(page, "button2_Click");

                // The 20 mA register follows the 4 mA one by one register or by two, depending on
                // the family. Both hold tenths of a degree, so fibremini's 300 and 1500 become
                // 3000 and 15000, and -20 becomes -200 read as a signed short.
                int step = RegisterMapped(family) ? 1 : 2;
                Assert.True(rig.Run(() => (short)rig.Sensor.Word(low) == int.Parse(from) * 10 && rig.Sensor.Word(low + step) == int.Parse(to) * 10));
                Assert.True(rig.Run(() => Convert.ToSingle(rig.Device.Get("T_High")) == float.Parse(to)));
                page = rig.Open<Panel_4to20mA>(PageListItem.P_4to20mA);
                Assert.Equal(from + ".0", Ui.Text(page, "textBox1"));
            }
        }

        [Fact]
        public void TemperaturesTypedInFahrenheitAreWrittenInCelsius()
        {
            using (var rig = new Rig("pyromini"))
            {
                Ui.Click(Ui.Find<Panel_Temperature>(rig.Panel), "label1_Click");
                var page = rig.Open<Panel_4to20mA>(PageListItem.P_4to20mA);
                // After switching to Fahrenheit, 32°F and 932°F are stored as 0 and 5000, since
                // (932 - 32) × 5 / 9 = 500°C, kept in tenths.
                Ui.Type(page, "textBox1", "32");
                Ui.Type(page, "textBox2", "932");
                Ui.Click(page, "button2_Click");
                Assert.True(rig.Run(() => rig.Sensor.Word(30) == 0 && rig.Sensor.Word(32) == 5000));
            }
        }

        [Fact]
        public void RefusedInputWritesNothing()
        {
            using (var rig = new Rig("pyromini"))
            {
                var page = rig.Open<Panel_Emissivity>(PageListItem.P_Emissivity);
                // 1.5 is above the 1.00 limit.
                Ui.Type(page, "textBox1", "1.5");
                Assert.Equal(new[] { "Emissivity must be between 0.10 and 1.00" }, Ui.Messages(() => Ui.Click(page, "button2_Click")));

                var range = rig.Open<Panel_4to20mA>(PageListItem.P_4to20mA);
                // Equal limits are refused first. -50 is then refused for being below the -20.0
                // floor.
                Ui.Type(range, "textBox1", "500");
                Ui.Type(range, "textBox2", "500");
                Assert.Equal(new[] { "The 4 mA temperature must be below the 20 mA temperature" }, Ui.Messages(() => Ui.Click(range, "button2_Click")));
                Ui.Type(range, "textBox1", "-50");
                Assert.Equal(new[] { "Both temperatures must be within -20.0 and 1000.0°C" }, Ui.Messages(() => Ui.Click(range, "button2_Click")));

                var processing = rig.Open<Panel_Processing>(PageListItem.P_Processing);
                Ui.Type(processing, "textBox1", "five");
                Assert.Equal(new[] { "Periods must be between 0 and 3000 seconds" }, Ui.Messages(() => Ui.Click(processing, "button2_Click")));

                var calibration = rig.Open<Panel_CalibrationParams>(PageListItem.P_Calibration);
                // Only the number of messages, one, is checked for the refused gain of 4, not the
                // text.
                Ui.Type(calibration, "textBox1", "4");
                Assert.Single(Ui.Messages(() => Ui.Click(calibration, "button2_Click")));

                var serial = rig.Open<Panel_SerialNo_FOV>(PageListItem.P_SerialNo_FOV);
                // A non-number, an empty box and eleven digits, more than a UInt32 can hold, are
                // each refused.
                foreach (var bad in new[] { "abc", "", "99999999999" })
                {
                    Ui.Type(serial, "textBox1", bad);
                    Assert.Equal(new[] { "All settings must be complete" }, Ui.Messages(() => Ui.Click(serial, "button2_Click")));
                }

                // After a second of polling, the pyromini registers the other theories write still
                // hold their starting values. These are emissivity 9000 (0.900), range 0 and 10000
                // (0.0 to 1000.0°C in tenths), average 20 and gain 10000 (1.0000).
                rig.Run(() => false, 1);
                Assert.Equal(new[] { 9000, 0, 10000, 20, 10000 }, new[] { rig.Sensor.Word(20), rig.Sensor.Word(30), rig.Sensor.Word(32), rig.Sensor.Word(26), rig.Sensor.Word(66) });
            }
        }

        /// <summary>
        /// Each row gives the family, the registers for mode, average period and hold period, and
        /// the samples per second that the periods are counted in.
        /// </summary>
        [Theory]
        [InlineData("pyrobus", 20, 22, 24, 20)]
        [InlineData("pyromini", 24, 26, 28, 20)]
        [InlineData("extemp", 24, 26, 28, 4)]
        [InlineData("pyrominibus", 8, 10, 9, 10)]
        [InlineData("fibremini", 18, 20, 19, 10)]
        [InlineData("ci5344", 12, 14, 13, 10)]
        public void PeakHoldAndPeriodsAreWrittenAndShownBack(string family, int mode, int average, int hold, int perSecond)
        {
            using (var rig = new Rig(family))
            {
                // On bit-flag families the mode shares its word with the compensation flag, as the
                // emissivity rows show. Compensation is switched on first so that bit 0x80 of the
                // 0x8C mask is set.
                if (!RegisterMapped(family))
                {
                    var compensation = rig.Open<Panel_Emissivity>(PageListItem.P_Emissivity);
                    ((CheckBox)compensation.Controls.Find("checkBox1", true)[0]).Checked = true;
                    Ui.Click(compensation, "button2_Click");
                }
                var page = rig.Open<Panel_Processing>(PageListItem.P_Processing);
                ((RadioButton)page.Controls.Find("radioButton3", true)[0]).Checked = true;
                Ui.Type(page, "textBox1", "5");
                Ui.Type(page, "textBox2", "2");
                Ui.Click(page, "button2_Click");

                // Register-mapped families store peak hold as the value 2. Periods are counted in
                // samples, so pyrobus's 5 second hold and 2 second average are 100 and 40, and
                // extemp's are 20 and 8.
                Func<bool> peak = () => RegisterMapped(family) ? rig.Sensor.Word(mode) == 2 : (rig.Sensor.Word(mode) & 0x8C) == 0x8C;
                Assert.True(rig.Run(() => peak() && rig.Sensor.Word(hold) == 5 * perSecond && rig.Sensor.Word(average) == 2 * perSecond, 20));
                Assert.True(rig.Run(() => Convert.ToInt32(rig.Device.Get("HoldMode")) == (int)ProcessingType.HoldPeak, 20));

                page = rig.Open<Panel_Processing>(PageListItem.P_Processing);
                Assert.True(((RadioButton)page.Controls.Find("radioButton3", true)[0]).Checked);
                Assert.Equal("5", Ui.Text(page, "textBox1"));
                Assert.Equal("2", Ui.Text(page, "textBox2"));
            }
        }

        /// <summary>
        /// Each row gives the family and the gain register. The offset sits at gain + 2.
        /// </summary>
        [Theory]
        [InlineData("pyrobus", 32)]
        [InlineData("pyromini", 66)]
        [InlineData("extemp", 0x42)]
        [InlineData("pyrominibus", 150)]
        [InlineData("fibremini", 150)]
        [InlineData("ci5344", 0x96)]
        public void GainAndOffsetAreWrittenAndShownBack(string family, int gain)
        {
            using (var rig = new Rig(family))
            {
                var page = rig.Open<Panel_CalibrationParams>(PageListItem.P_Calibration);
                Ui.Type(page, "textBox1", "1.25");
                Ui.Type(page, "textBox2", "-0.5");
                bool extemp = family == "extemp";
                Assert.Equal(extemp, page.Controls.Find("textBox3", true)[0].Visible);
                if (extemp)
                {
                    Ui.Type(page, "textBox3", "-0.25");
                    Ui.Type(page, "textBox4", "1.5");
                }
                Ui.Click(page, "button2_Click");

                // Non-mapped families scale by 10000, so 1.25 becomes 12500 and -0.5 becomes -5000
                // as a signed short. extemp also stores -0.25 and 1.5 from its extra boxes, scaled
                // by 1000, in 0x48 and 0x46.
                if (RegisterMapped(family))
                    Assert.True(rig.Run(() => rig.Sensor.Float(gain) == 1.25f && rig.Sensor.Float(gain + 2) == -0.5f));
                else
                    Assert.True(rig.Run(() => rig.Sensor.Word(gain) == 12500 && (short)rig.Sensor.Word(gain + 2) == -5000
                        && (!extemp || (short)rig.Sensor.Word(0x48) == -250 && rig.Sensor.Word(0x46) == 1500)));
                Assert.True(rig.Run(() => Convert.ToSingle(rig.Device.Get("Offset")) == -0.5f));
                // Threshold and kO are only checked for the families named, through the device
                // object after the write.
                if (family == "pyromini" || family == "extemp")
                    Assert.Equal(500, Convert.ToInt32(rig.Device.Get("Threshold")));
                if (family == "pyromini" || family == "fibremini")
                    Assert.Equal(0f, Convert.ToSingle(rig.Device.Get("kO")));

                // Reopening shows gain and offset with four decimals.
                page = rig.Open<Panel_CalibrationParams>(PageListItem.P_Calibration);
                Assert.Equal(new[] { "1.2500", "-0.5000" }, new[] { Ui.Text(page, "textBox1"), Ui.Text(page, "textBox2") });
            }
        }

        [Theory]
        [InlineData("pyrominibus")]
        [InlineData("ci5344")]
        public void ModbusAddressIsWrittenAndBadAddressesRefused(string family)
        {
            using (var rig = new Rig(family))
            {
                var page = rig.Open<Panel_Modbus>(PageListItem.P_ModbusAddress);
                // The page shows the current address, 1. 0 and 300 are refused, and 7 must land in
                // word 4.
                Assert.Equal("1", Ui.Text(page, "label2"));
                foreach (var bad in new[] { "0", "300" })
                {
                    Ui.Type(page, "textBox1", bad);
                    Assert.Equal(new[] { "Enter an address in the range 1 - 255" }, Ui.Messages(() => Ui.Click(page, "button2_Click")));
                }
                Ui.Type(page, "textBox1", "7");
                Ui.Click(page, "button2_Click");
                Assert.True(rig.Run(() => rig.Sensor.Word(4) == 7));
            }
        }

        /// <summary>
        /// Each row gives the family and the indices expected in the type and FOV lists.
        /// </summary>
        [Theory]
        [InlineData("pyrobus", 8, 1)]
        [InlineData("pyromini", 13, 1)]
        [InlineData("extemp", 10, 1)]
        [InlineData("pyrominibus", 17, 1)]
        [InlineData("fibremini", 18, 0)]
        [InlineData("ci5344", 20, 1)]
        public void SerialNumberAndFovAreShownAndWritten(string family, int type, int fov)
        {
            using (var rig = new Rig(family))
            {
                var page = rig.Open<Panel_SerialNo_FOV>(PageListItem.P_SerialNo_FOV);
                var types = (ComboBox)page.Controls.Find("comboBox2", true)[0];
                var fovs = (ComboBox)page.Controls.Find("comboBox1", true)[0];
                // The page opens with the family's type and FOV selected and the serial padded to
                // six digits. Every type entry must be distinct, and the device's Modbus address
                // is 125 for extemp and 1 otherwise.
                Assert.Equal(new[] { type, fov }, new[] { types.SelectedIndex, fovs.SelectedIndex });
                Assert.Equal("012345", Ui.Text(page, "textBox1"));
                Assert.Equal(types.Items.Count, types.Items.Cast<object>().Distinct().Count());
                Assert.Equal(family == "extemp" ? 125 : 1, Convert.ToInt32(rig.Device.Get("ModbusAddr")));

                // 1 - fov flips between the FOV entries 0 and 1.
                fovs.SelectedIndex = 1 - fov;
                Ui.Type(page, "textBox1", "54321");
                Ui.Click(page, "button2_Click");
                // The calibration page is saved too before the device object is checked for serial
                // 54321 and the flipped FOV. The reopened page shows the serial padded to 054321.
                Ui.Click(rig.Open<Panel_CalibrationParams>(PageListItem.P_Calibration), "button2_Click");

                Assert.True(rig.Run(() => Convert.ToUInt32(rig.Device.Get("SerialNo")) == 54321 && Convert.ToInt32(rig.Device.Get("SenFOV")) == 1 - fov));
                page = rig.Open<Panel_SerialNo_FOV>(PageListItem.P_SerialNo_FOV);
                Assert.Equal("054321", Ui.Text(page, "textBox1"));
            }
        }
    }
}
