/*
 * The main window: it starts with a splash panel and a hidden menu, then tiles one sensor panel
 * per connected device. Detection starts from the splash panel's click or the add menu item.
 * RefreshConnectionList builds port_info from FTDI adapters and the remaining openable serial
 * ports, and ConnectionList.ShowForm calls AddSensorPanel back with a device and an updated port
 * list. AddSensorPanel grows the window grid and picks a panel class by device type. timer1 drives
 * everything that runs afterwards: it shows queued messages, processes each port's request list,
 * and refreshes every panel, in that order. The Logging menu picks a file through the save dialog,
 * and timer3 then appends one CSV line every 125 ms until Stop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    public partial class SplashScreen : Form
    {
        /// <summary>
        /// Created in the constructor and created again on demand, so ShowForm always has a form to
        /// open.
        /// </summary>
        private ConnectionList connection_list;
        /// <summary>
        /// Shown until the first sensor panel is added, then removed and set to null.
        /// </summary>
        UpdateableUserControl splash_panel;


        /// <summary>
        /// One slot per added device in the order they were added; the slot index fixes the panel's
        /// place in the grid.
        /// </summary>
        UpdateableUserControl[] sensor_panels;

        ModbusStats modbus_stats_form;

        MessagePending message;

        /// <summary>
        /// Ports returned with the last added device; timer1_Tick processes their request lists,
        /// and RefreshConnectionList passes them into each new PortInfo.
        /// </summary>
        RalsaRo.ConnectedPort[] port_list;

        public SplashScreen()
        {
            InitializeComponent();

            // After Hide, Visible is false, so bar below stays 0 and the splash panel fills a 640
            // by 480 client area.
            MainMenuStrip.Hide();

            Text = OEM_Info.OEM.ProgramName;

            modbus_stats_form = new ModbusStats();

            connection_list = new ConnectionList();

            int bar = 0;

            if (MainMenuStrip.Visible)
                bar = MainMenuStrip.Height;

            this.ClientSize = new System.Drawing.Size(640, 480 + bar);

            // The splash panel's click runs the same detection as the add menu item.
            splash_panel = new Panel_Splash(new Click(autodetectDeviceToolStripMenuItem_Click));
            splash_panel.Location = new System.Drawing.Point(0, bar);
            this.Controls.Add(splash_panel);

            // Queue that timer1_Tick polls, so messages are shown from the timer on the form's
            // thread.
            message = new MessagePending();
        }

        /// <summary>
        /// Each call appends one slot, resizes the window to a grid of 640 by 480 cells, moves the
        /// existing panels to their new cells, and places the new panel in the last slot.
        /// </summary>
        private void AddSensorPanel(RalsaRo.ConnectedDevice device, RalsaRo.ConnectedPort[] updated_port_list)
        {
            int bar = 0;

            if (MainMenuStrip.Visible)
                bar = MainMenuStrip.Height;

            modbus_stats_form.SetPortList(updated_port_list);

            /* Remove message screen */
            if (splash_panel != null)
            {
                this.Controls.Remove(splash_panel);
                splash_panel = null;
            }

            /* Resize Panel List */
            if (sensor_panels == null) sensor_panels = new UpdateableUserControl[1];
            else Array.Resize(ref sensor_panels, sensor_panels.Length + 1);

            int i = sensor_panels.Length - 1;

            /* Resize Window for Best Fit */

            int w = 1, h = 1;

            // The grid for n panels grows in turns: 1 panel gives 1x1, 2 give 2x1, 3 or 4 give
            // 2x2, 5 or 6 give 3x2, and 7 give 3x3. For example, with n = 3 the pass at counter 1
            // makes w 2, and the pass at counter 2 sees 2*1 % 2 == 0 and makes h 2.
            for (int counter = 1; counter < sensor_panels.Length; ++counter)
            {
                int old = w;

                if (w == h && ((w * h) % counter) == 0) w++;
                if (old != h && ((old * h) % counter) == 0) h++;
            }

            this.ClientSize = new System.Drawing.Size(w * 640, h * 480 + bar);

            /* Reposition panels */
            for (int x = 0; x < sensor_panels.Length - 1; x++)
            {
                {
                    if (sensor_panels[x] != null)
                    {
                        // Panels fill row by row: column x % w, row x / w. In a 2x2 grid, panel 2
                        // goes to (0, 480 + bar).
                        sensor_panels[x].Location = new System.Drawing.Point(640 * (x % w), bar + 480 * (x / w));
                    }
                }
            }


            /* Create and place new panel */
            if (device.device.IsType(OEM_Info.OEM.PyroBus))
            {
                sensor_panels[i] = new SensorPanel_PyroBus(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }

            if (device.device.IsType(OEM_Info.OEM.PyroMini))
            {
                sensor_panels[i] = new SensorPanel_PyroMini(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }

            if (device.device.IsType(OEM_Info.OEM.PyroMiniBus))
            {
                sensor_panels[i] = new SensorPanel_PyroMiniBus(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }

            // PyroMiniUSB devices get the PyroMiniBus panel.
            if (device.device.IsType(OEM_Info.OEM.PyroMiniUSB))
            {
                sensor_panels[i] = new SensorPanel_PyroMiniBus(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }

            if (device.device.IsType(OEM_Info.OEM.FibreMini))
            {
                sensor_panels[i] = new SensorPanel_FibreMini(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }


            if (device.device.IsType(OEM_Info.OEM.ExTemp))
            {
                sensor_panels[i] = new SensorPanel_ExTemp(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }

            if (device.device.IsType(OEM_Info.OEM.CI5344_Digi))
            {
                sensor_panels[i] = new SensorPanel_CI5344_Digi(device.device);
                sensor_panels[i].Location = new System.Drawing.Point(640 * (i % w), bar + 480 * (i / w));
                this.Controls.Add(sensor_panels[i]);
                port_list = updated_port_list;
                return;
            }
        }

        /// <summary>
        /// Clearing the message before the modal MessageBox.Show matters because Windows Forms
        /// timers keep ticking while the box is open; without the clear, each tick would show the
        /// same message again. Requests are processed before panels refresh, so UpdateData sees
        /// this tick's replies.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (message.Pending())
            {
                string mesg = "";
                MessageBoxButtons b = MessageBoxButtons.OK;
                MessageBoxIcon i = MessageBoxIcon.Error;
                message.GetMessage(ref mesg, ref b, ref i);
                message.Clear();

                MessageBox.Show(mesg, "PelbeDex", b, i);
            }


            if (port_list != null)
            {
                for (int x = 0; x < port_list.Length; ++x)
                    port_list[x].request_list.Process();
            }

            if (sensor_panels != null)
            {
                foreach (UpdateableUserControl i in sensor_panels)
                    if (i != null) i.UpdateData();
            }
        }


        /// <summary>
        /// Reuses the single stats form, creating a new one only if the field is null.
        /// </summary>
        private void modbusStatsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (modbus_stats_form != null) modbus_stats_form.Show();
            else
            {
                modbus_stats_form = new ModbusStats();
                modbus_stats_form.Show();
            }
        }

        private RalsaRo.PortInfo[] port_info;

        /// <summary>
        /// port_list goes by ref so ShowForm can replace it. Only a caller with a non-null sender
        /// is told that no devices were found.
        /// </summary>
        private void autodetectDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshConnectionList();

            if (port_info != null && port_info.Length > 0)
            {
                if (connection_list == null) connection_list = new ConnectionList();
                connection_list.ShowForm(new AddSensorDelegate(AddSensorPanel),port_info, ref port_list);


            }
            else if (sender != null)
            {
                MessageBox.Show("No Devices Found");
            }

        }


        /// <summary>
        /// FTDI adapters come first, typed by their USB description. Other serial ports follow with
        /// an empty type, if they can be opened and closed and are not already listed as an FTDI
        /// adapter's COM port. Example: two adapters where one fails to open give y = 1; system
        /// ports COM3 (that adapter's) and COM4 size the array to 3, COM3 is skipped, COM4 opens,
        /// and the array is trimmed to 2.
        /// </summary>
        private void RefreshConnectionList()
        {
            // Determine the number of FTDI devices connected to the machine

            UInt32 ftdiDeviceCount = 0;
            FTD2XX_NET.FTDI.FT_STATUS ftStatus = FTD2XX_NET.FTDI.FT_STATUS.FT_OK;

            // Create new instance of the FTDI device class
            FTD2XX_NET.FTDI ftdi = new FTD2XX_NET.FTDI();

            // Determine the number of FTDI devices connected to the machine
            ftStatus = ftdi.GetNumberOfDevices(ref ftdiDeviceCount);
            // Check status
            if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
            {

                return;
            }


            int x = 0;

            // Sized for every adapter; entries fill from index 0 as adapters succeed.
            port_info = new RalsaRo.PortInfo[ftdiDeviceCount];
            int y = 0;

            if (ftdiDeviceCount > 0)
            {
                // Allocate storage for device info list
                FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[] ftdiDeviceList = new FTD2XX_NET.FTDI.FT_DEVICE_INFO_NODE[ftdiDeviceCount];

                // Populate our device list
                ftStatus = ftdi.GetDeviceList(ftdiDeviceList);

                if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                {
                    return;
                }


                // y counts adapters that opened and yielded a COM port name. An adapter that
                // cannot be opened or give its COM port is skipped.
                for (x = 0; x < ftdiDeviceCount; x++)
                {
                    // Open device by serial number

                    ftStatus = ftdi.OpenBySerialNumber(ftdiDeviceList[x].SerialNumber);


                    if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        continue;
                    }

                    string name;

                    ftStatus = ftdi.GetCOMPort(out name);

                    if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {
                        ftdi.Close();
                        continue;
                    }

                    string type;

                    // The description string sets the device type given to PortInfo; an unknown
                    // description gives an empty type.
                    if (string.Compare(ftdiDeviceList[x].Description, "Loop Configuration Tool") == 0)
                        type = OEM_Info.OEM.ExTemp;
                    else if (string.Compare(ftdiDeviceList[x].Description, "Pelbemex Calibration Dongle - FT232") == 0)
                        type = "PyroBus Gateway";
                    else if (string.Compare(ftdiDeviceList[x].Description, "PM Calibration Dongle - FT232") == 0)
                        type = "PyroMini Gateway";
                    else if (string.Compare(ftdiDeviceList[x].Description, OEM_Info.OEM.PyroMiniUSB_USBName) == 0)
                        type = OEM_Info.OEM.PyroMiniUSB;
                    else type = "";

                    ftStatus = ftdi.Close();

                    if (ftStatus != FTD2XX_NET.FTDI.FT_STATUS.FT_OK)
                    {

                        return;
                    }

                    port_info[y] = new RalsaRo.PortInfo(type, name, port_list);
                    y++;

                }

                // From here on ftdiDeviceCount means how many FTDI entries actually sit at the
                // front of port_info, which the duplicate check below relies on.
                ftdiDeviceCount = (uint)y;

            }



            string[] ports = System.IO.Ports.SerialPort.GetPortNames();

            int z = ports.Length;

            // Upper bound: every system port might still be added after the FTDI entries.
            Array.Resize(ref port_info, (int)ftdiDeviceCount + z);


            for (x = 0; x < z; x++)
            {
                // With no FTDI entries there is nothing to compare against, so every port only has
                // to pass the open test.
                if (ftdiDeviceCount == 0)
                {
                    bool error = false;
                    try
                    {
                        System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort(ports[x]);
                        sp.Open();
                        sp.Close();
                    }
                    catch (Exception)
                    {
                        error = true;
                    }

                    if (!error)
                    {
                        port_info[y] = new RalsaRo.PortInfo("", ports[x], port_list);
                        y++;
                    }
                }
                else
                {
                    bool found = false;
                    for (int j = 0; j < ftdiDeviceCount; j++)
                    {

                        // A port already listed as an FTDI adapter's COM port is skipped, so it
                        // does not appear twice.
                        if (string.Compare(port_info[j].comport, ports[x]) == 0) found = true;

                    }

                    if (!found)
                    {
                        bool error = false;
                        try
                        {
                            System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort(ports[x]);
                            sp.Open();
                            sp.Close();
                        }
                        catch (Exception)
                        {
                            error = true;
                        }

                        if (!error)
                        {
                            port_info[y] = new RalsaRo.PortInfo("", ports[x], port_list);
                            y++;
                        }
                    }

                }

            }

            // Trims the slots left empty by skipped or unopenable ports.
            Array.Resize(ref port_info, y);




        }

        private void timer2_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Logging starts only when the user confirms a file, through saveFileDialog1_FileOk;
        /// cancelling changes nothing.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {

            saveFileDialog1.ShowDialog();
          
        }
        string FileName;
        /// <summary>
        /// Creates or overwrites the chosen file with a header line and a blank line, then switches
        /// the menu so only Stop is available. timer3 is enabled first, but its ticks run on the UI
        /// thread, so none can run before this handler finishes writing.
        /// </summary>
        private void saveFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            timer3.Enabled = true;

            FileName = this.saveFileDialog1.FileName;

            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(FileName))
            {
                writer.WriteLine("New test" + Environment.NewLine);
            }
            startToolStripMenuItem.Enabled = false;
            stopToolStripMenuItem.Enabled = true;

        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Nothing needs flushing, because each timer3 tick closes its writer.
            timer3.Enabled = false;

            startToolStripMenuItem.Enabled = true;
            stopToolStripMenuItem.Enabled = false;
        }

        private void timer3_Tick(object sender, EventArgs e)
        {
            // Only a first panel of the PyroMiniBus type is logged; any other leaves the file as
            // it is.
            if (sensor_panels != null && sensor_panels.Length > 0 && sensor_panels[0] is SensorPanel_PyroMiniBus)
            {
                // A new appending writer each tick means every line is on disk as soon as the
                // using block ends, at up to 8 lines a second with the 125 ms interval.
                using (System.IO.StreamWriter writer = new System.IO.StreamWriter(FileName, true))
                {

                    // The panel's device is a PelbemexPyroMiniBus. The columns are sensor
                    // temperature, V_OTS and V_OTS2, with five decimals each.
                    writer.WriteLine(
                                     String.Format("{0:F5}", ((sensor_panels[0] as SensorPanel_PyroMiniBus)._device as RalsaRo.PelbemexPyroMiniBus).data.SensorTemp) +
                                    "," + String.Format("{0:F5}", ((sensor_panels[0] as SensorPanel_PyroMiniBus)._device as RalsaRo.PelbemexPyroMiniBus).caldata.V_OTS) +
                                    "," + String.Format("{0:F5}", ((sensor_panels[0] as SensorPanel_PyroMiniBus)._device as RalsaRo.PelbemexPyroMiniBus).caldata.V_OTS2)
                      );




                }
            }



        }

     
    }
}
