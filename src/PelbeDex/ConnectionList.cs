/*
 * Lists the serial ports in a PortInfo array as icons. When the user confirms one, it either
 * builds a connection for that port directly or passes it on to a SensorList form. ShowForm must
 * run first: it stores the port array, the shared connection array and the add-sensor callback
 * that the apply button uses later. Item positions in the list follow the PortInfo array order, so
 * a selected item index is used directly as an index into that array. The form is hidden rather
 * than closed, so the same instance and its SensorList can be shown again.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;
using RalsaRo;

namespace PelbeDex
{
    public partial class ConnectionList : Form
    {
        /// <summary>
        /// Created once in the constructor and reused for every port that is not connected directly
        /// here.
        /// </summary>
        SensorList _add_sensor_form;
        AddSensorDelegate _add_sensor;
        PortInfo[] _port_info;
        /// <summary>
        /// Connection array shared with the caller; the apply button grows it by one slot for each
        /// new direct connection.
        /// </summary>
        ConnectedPort[] _port_list;
        public ConnectionList()
        {
            InitializeComponent();
            _add_sensor_form = new SensorList();
        }
        //Initialize the panel
        public void ShowForm(AddSensorDelegate add_sensor, PortInfo[] port_info, ref ConnectedPort[] port_list)
        {
            // Overwrites the state from any earlier call, so each ShowForm starts a fresh
            // selection session.
            _port_info = port_info;
            _port_list = port_list;
            _add_sensor = add_sensor;
            listView1.SmallImageList = imageList1;
            listView1.LargeImageList = imageList1;
            ClientSize = new Size(640, 480);
            // Clearing first keeps item i matched to _port_info[i], which the apply handler
            // depends on.
            listView1.Items.Clear();
            foreach (PortInfo pinfo in _port_info)
            {
                if (String.Compare(pinfo.description, "PyroBus Gateway") == 0)
                {
                    string s = pinfo.comport + "\nPyroBus Gateway";
                    // Each port type has an icon pair. When the entry has a port_list and an index
                    // of 0 or more, the "-p" image is used (5 here, keyed b152-pyrobus-p.png);
                    // otherwise the plain image is used (0).
                    if (pinfo.port_list != null && pinfo.index > -1) { ListViewItem lvi = new ListViewItem() { ImageIndex = 5, Text = s }; listView1.Items.Add(lvi); }
                    else { ListViewItem lvi = new ListViewItem() { ImageIndex = 0, Text = s }; listView1.Items.Add(lvi); }

                    
                }
                else if (String.Compare(pinfo.description, "PyroMini Gateway") == 0)
                {
                    string s = pinfo.comport + "\nPyroMini Gateway";
                    if (pinfo.port_list != null && pinfo.index > -1) { ListViewItem lvi = new ListViewItem() { ImageIndex = 6, Text = s }; listView1.Items.Add(lvi); }
                    else { ListViewItem lvi = new ListViewItem() { ImageIndex = 1, Text = s }; listView1.Items.Add(lvi); }
                }
                else if (String.Compare(pinfo.description, OEM_Info.OEM.ExTemp) == 0)
                {
                    string s = pinfo.comport + "\n" + OEM_Info.OEM.ExTemp;
                    if (pinfo.port_list != null && pinfo.index > -1) { ListViewItem lvi = new ListViewItem() { ImageIndex = 7, Text = s }; listView1.Items.Add(lvi); }
                    else { ListViewItem lvi = new ListViewItem() { ImageIndex = 2, Text = s }; listView1.Items.Add(lvi); }
                }
                else if (String.Compare(pinfo.description, OEM_Info.OEM.PyroMiniUSB) == 0)
                {
                    string s = pinfo.comport + "\n" + OEM_Info.OEM.PyroMiniUSB;
                    if (pinfo.port_list != null && pinfo.index > -1) { ListViewItem lvi = new ListViewItem() { ImageIndex = 13, Text = s }; listView1.Items.Add(lvi); }
                    else { ListViewItem lvi = new ListViewItem() { ImageIndex = 12, Text = s }; listView1.Items.Add(lvi); }
                }
                else
                {
                    // Any description not matched above shows only the port name, with icon 9 or 4
                    // chosen by the same test.
                    string s = pinfo.comport;
                    if (pinfo.port_list != null && pinfo.index > -1) { ListViewItem lvi = new ListViewItem() { ImageIndex = 9, Text = s }; listView1.Items.Add(lvi); }
                    else { ListViewItem lvi = new ListViewItem() { ImageIndex = 4, Text = s }; listView1.Items.Add(lvi); }
                }
                

            }
            Show();
        }

        private void bitmapButton1_Click(object sender, EventArgs e)
        {
            // With nothing selected the user is told so and the form stays open.
            if (listView1.SelectedIndices.Count == 0) {
                MessageBox.Show("Select a sensor"); return;
            }
            if (listView1.SelectedIndices.Count > 1) {
                MessageBox.Show("Select ONE sensor"); return;
            }
            int index = listView1.SelectedIndices[0];
            // Both direct branches follow the same order: grow the array, open Modbus on the
            // chosen port, wrap it in a request list, store the ConnectedPort in the new last
            // slot, attach one device, then report it.
            if (String.Compare(_port_info[index].description, OEM_Info.OEM.ExTemp) == 0)
            {
                // A null array becomes one slot; otherwise Array.Resize swaps in a new array one
                // longer. Either way pl is the fresh last slot: for example, length 2 becomes 3
                // and pl is 2.
                if (_port_list == null) _port_list = new ConnectedPort[1];
                else Array.Resize(ref _port_list, _port_list.Length + 1);
                int pl = _port_list.Length - 1;
                // Opens the port at 1200 baud with odd parity, one stop bit and 8 data bits; the
                // last argument is true here and false in the PyroMiniUSB branch.
                Modbus modbus = new Modbus(_port_info[index].comport, 1200, Parity.Odd, StopBits.One, 8, true);
                InterfaceRequestList request_list = new InterfaceRequestList(modbus);
                _port_list[pl] = new ConnectedPort(_port_info[index].description, _port_info[index].comport, modbus, request_list, false);
                // The same value, 125, goes both to the device object and to the ConnectedDevice.
                ConnectedDevice device = new ConnectedDevice(OEM_Info.OEM.ExTemp, new PelbemexExTemp(125, request_list), 125);
                _port_list[pl].AddDevice(device);
                // Control.Invoke runs the callback synchronously on this form's UI thread, passing
                // the new device and the grown array back to the owner.
                Invoke(_add_sensor, new Object[] { device, _port_list });
                Hide();
            }
            else if (String.Compare(_port_info[index].description, OEM_Info.OEM.PyroMiniUSB) == 0)
            {
                if (_port_list == null) _port_list = new ConnectedPort[1];
                else Array.Resize(ref _port_list, _port_list.Length + 1);
                int pl = _port_list.Length - 1;
                // Opens the port at 9600 baud with no parity, one stop bit and 8 data bits.
                Modbus modbus = new Modbus(_port_info[index].comport, 9600, Parity.None, StopBits.One, 8, false);
                InterfaceRequestList request_list = new InterfaceRequestList(modbus);
                _port_list[pl] = new ConnectedPort(_port_info[index].description, _port_info[index].comport, modbus, request_list, false);
                ConnectedDevice device = new ConnectedDevice(OEM_Info.OEM.PyroMiniUSB, new PelbemexPyroMiniBus(255, request_list), 255);
                _port_list[pl].AddDevice(device);
                Invoke(_add_sensor, new Object[] { device, _port_list });
                Hide();
            }
            else
            {
                // Other port types are set up in SensorList, which receives the callback, the
                // selected PortInfo and the shared array.
                _add_sensor_form.ShowForm(_add_sensor, _port_info[index], ref _port_list);
                Hide();
            }
        }

        /// <summary>
        /// Cancel hides the form without changing _port_list or calling the callback.
        /// </summary>
        private void bitmapButton2_Click(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
