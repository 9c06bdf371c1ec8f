using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RalsaRo;
using Xunit;

namespace PelbeDex.Tests
{
    public class OutputTests
    {
        const int Mode = 0x5A, DacLo = 0x3E, DacHi = 0x40;

        [Fact]
        public void ExTempOutputPageShowsAndWritesTheCodesInNormalMode()
        {
            using (var rig = new Rig("extemp"))
            {
                rig.Device.Command("WriteMode", PelbemexModbusDevice.mode_t.Cal_12mA);
                Assert.True(rig.Run(() => rig.Sensor.Word(Mode) == 0x62));

                var page = rig.Open<Panel_DCCParams>(PageListItem.P_DCC);
                Assert.True(rig.Run(() => rig.Sensor.Word(Mode) == 0x10));
                Assert.Equal(new[] { "800", "4000", "800", "4000" }, new[] { "label11", "label12", "textBox1", "textBox2" }.Select(n => Ui.Text(page, n)));
                Assert.False(page.Controls.Find("textBox3", true)[0].Visible);

                Ui.Type(page, "textBox1", "900");
                Ui.Type(page, "textBox2", "3900");
                Ui.Click(page, "button2_Click");
                Assert.True(rig.Run(() => rig.Sensor.Word(DacLo) == 900 && rig.Sensor.Word(DacHi) == 3900));
            }
        }

        [Fact]
        public void ExTempCalibrationWritesTheComputedCodesAndRefusesBadReadings()
        {
            using (var rig = new Rig("extemp"))
            {
                var dcc = rig.Open<Panel_DCCParams>(PageListItem.P_DCC);
                Ui.Click(dcc, "calibrateButton_Click");
                var step1 = Ui.Find<Panel_DCC_Calibration1>(rig.Panel);
                Assert.True(rig.Run(() => rig.Sensor.Word(Mode) == 0x60));
                Ui.Type(step1, "textBox1", "four");
                Assert.Equal(new[] { "Enter the current measured, in mA" }, Ui.Messages(() => Ui.Click(step1, "button2_Click")));
                Assert.Same(step1, Ui.Find<Panel_DCC_Calibration1>(rig.Panel));

                // Readings the wrong way round: Calibrate refuses the codes and nothing is written.
                Ui.Type(step1, "textBox1", "20");
                Ui.Click(step1, "button2_Click");
                var step2 = Ui.Find<Panel_DCC_Calibration2>(rig.Panel);
                Assert.True(rig.Run(() => rig.Sensor.Word(Mode) == 0x64));
                Ui.Type(step2, "textBox1", "4");
                Assert.Equal(new[] { "DCC calibration out of range!" }, Ui.Messages(() => Ui.Click(step2, "button2_Click")));

                // Types both readings from step 1 on; gives the output page if it is shown again.
                Func<string, string, Panel_DCCParams> calibrate = (atLow, atHigh) =>
                {
                    var first = Ui.Find<Panel_DCC_Calibration1>(rig.Panel);
                    Ui.Type(first, "textBox1", atLow);
                    Ui.Click(first, "button2_Click");
                    var second = Ui.Find<Panel_DCC_Calibration2>(rig.Panel);
                    Ui.Type(second, "textBox1", atHigh);
                    Ui.Click(second, "button2_Click");
                    return Ui.Find<Panel_DCCParams>(rig.Panel);
                };

                // Exact readings: the codes stay, and the output page is shown again in normal mode.
                Ui.Click(step2, "button1_Click");
                dcc = calibrate("4.0", "20.0");
                Assert.NotNull(dcc);
                Assert.True(rig.Run(() => rig.Sensor.Word(Mode) == 0x10 && rig.Sensor.Word(DacLo) == 800 && rig.Sensor.Word(DacHi) == 4000));

                Ui.Click(dcc, "calibrateButton_Click");
                dcc = calibrate("4.5", "20.5");
                Assert.NotNull(dcc);
                Assert.True(rig.Run(() => rig.Sensor.Word(DacLo) == 700 && rig.Sensor.Word(DacHi) == 3900 && rig.Sensor.Word(Mode) == 0x10));
                // ExTemp reads its codes back once a poll cycle, which takes up to about 11 s here.
                Assert.True(rig.Run(() => Ui.Text(dcc, "label11") == "700" && Ui.Text(dcc, "label12") == "3900", 20));
            }
        }

        [Fact]
        public void Ci5344OutputPageWritesBothOutputsCodes()
        {
            using (var rig = new Rig("ci5344"))
            {
                var page = rig.Open<Panel_DCCParams>(PageListItem.P_DCC);
                Assert.False(page.Controls.Find("calibrateButton", true)[0].Visible);
                Assert.Equal(new[] { "800", "4000", "800", "4000" }, new[] { "textBox1", "textBox2", "textBox3", "textBox4" }.Select(n => Ui.Text(page, n)));
                Ui.Type(page, "textBox1", "900");
                Ui.Type(page, "textBox2", "3900");
                Ui.Type(page, "textBox3", "850");
                Ui.Type(page, "textBox4", "3950");
                Ui.Click(page, "button2_Click");
                Assert.True(rig.Run(() => new[] { 0x9C, 0x9E, 0xA0, 0xA2 }.Select(rig.Sensor.Float).SequenceEqual(new[] { 900f, 3900f, 850f, 3950f })));
            }
        }
    }

    /// <summary>The jobs of the main window's hidden menu, reached through its items.</summary>
    public class MenuTests
    {
        [Fact]
        public void ModbusStatsCountRepliesAndTimeouts()
        {
            using (var rig = new Rig("pyrominibus"))
            {
                Ui.Field<ToolStripMenuItem>(rig.Splash, "modbusStatsToolStripMenuItem").PerformClick();
                var stats = Ui.Field<ModbusStats>(rig.Splash, "modbus_stats_form");
                Assert.True(stats.Visible);
                var list = Ui.Field<ListView>(stats, "listView1");
                Func<int, int> count = column => int.Parse(list.Items[0].SubItems[column].Text);

                Assert.True(rig.Run(() => list.Items.Count == 1 && count(1) > 0));
                Assert.Equal(rig.Sensor.Port, list.Items[0].Text);
                rig.Sensor.Pause();
                Assert.True(rig.Run(() => count(5) > 0 && count(2) == count(5), 15));
                rig.Sensor.Resume();
                stats.Close();
                Assert.False(stats.Visible);
            }
        }

        [Fact]
        public void LoggingMenuWritesAPyroMiniBusSensorsRows()
        {
            using (var rig = new Rig("pyrominibus"))
            {
                string file = Path.GetTempFileName();
                Ui.Field<SaveFileDialog>(rig.Splash, "saveFileDialog1").FileName = file;
                Ui.Call(rig.Splash, "saveFileDialog1_FileOk", rig.Splash, new CancelEventArgs());
                rig.Run(() => false, 1);
                Ui.Field<ToolStripMenuItem>(rig.Splash, "stopToolStripMenuItem").PerformClick();

                var lines = File.ReadAllLines(file);
                File.Delete(file);
                Assert.Equal("New test", lines[0]);
                Assert.InRange(lines.Length, 4, 12);
                Assert.All(lines.Skip(2), row => Assert.Equal("25.30000,0.01234,0.00567", row));
                Assert.True(Ui.Field<ToolStripMenuItem>(rig.Splash, "startToolStripMenuItem").Enabled);
            }

            using (var other = new Rig("pyrobus"))
            {
                string file = Path.GetTempFileName();
                Ui.Field<SaveFileDialog>(other.Splash, "saveFileDialog1").FileName = file;
                Ui.Call(other.Splash, "saveFileDialog1_FileOk", other.Splash, new CancelEventArgs());
                Ui.Click(other.Splash, "timer3_Tick");
                Ui.Field<ToolStripMenuItem>(other.Splash, "stopToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "New test", "" }, File.ReadAllLines(file));
                File.Delete(file);
            }
        }
    }
}
