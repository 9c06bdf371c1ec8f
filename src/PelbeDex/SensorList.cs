/*
 * Lets the user pick one supported sensor type and a slave address, then builds the serial
 * connection objects for it. ShowForm stores the callback, the port description and the existing
 * port array. It fills the list with the types the OEM settings enable and shows the form. When
 * apply is pressed, bitmapButton1_Click checks the selection and address, appends one new port
 * entry to the array with Modbus settings chosen by sensor type, and attaches a single device to
 * it. It then hands the device and array to the callback and hides the form; ShowForm must run
 * first, since the click handler reads the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace PelbeDex
{
    public class SensorList : Form
    {
        /// <summary>
        /// Callback that receives each new device and the grown port array; ShowForm stores it and
        /// refuses to show the form if it is null.
        /// </summary>
        private AddSensorDelegate _add_sensor;
        /// <summary>
        /// Source of the COM port name and description copied into every port entry this form
        /// creates.
        /// </summary>
        private RalsaRo.PortInfo _port_info;
        /// <summary>
        /// Starts as the array passed to ShowForm; each successful add replaces it with a new array
        /// one element longer, and the caller gets that array only through the callback, because
        /// the ref argument is copied here by reference value and never written back.
        /// </summary>
        private RalsaRo.ConnectedPort[] _port_list;

        /// <summary>
        /// Owns imageList1, which is constructed with this container, so disposing it in Dispose
        /// also releases the image list.
        /// </summary>
        private IContainer components;
        private PictureBox pictureBox1;
        private Label label6;
        private ListView listView1;
        private BitmapButton bitmapButton2;
        private BitmapButton bitmapButton1;
        private ImageList imageList1;
        private TextBox textBox1;
        private BorderWindow borderWindow1;
        private Label label3;

        public SensorList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call resets the callback, the port data and the list contents, so the same hidden
        /// form instance can be shown again for another add.
        /// </summary>
        public void ShowForm(AddSensorDelegate add_sensor, RalsaRo.PortInfo port_info, ref RalsaRo.ConnectedPort[] port_list)
        {
            // Without a callback the new device could not be handed back, so the form is not shown
            // at all.
            if (add_sensor == null)
                return;

            _add_sensor = add_sensor;
            _port_info = port_info;
            _port_list = port_list;

            // Large and small icons for the TargetSelect list.
            listView1.SmallImageList = this.imageList1;
            listView1.LargeImageList = this.imageList1;

            ClientSize = new Size(640, 480);

            // Clearing first keeps repeated ShowForm calls from duplicating entries.
            listView1.Items.Clear();

            bool override_ifs_not_supported = false;

            // Fill the listview with the target list.
            if (OEM_Info.OEM.PyroBus_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 0, Text = OEM_Info.OEM.PyroBus });
            // ImageIndex values follow imageList1's order, where 1 and 2 share one icon, as do 4
            // and 5; unsupported types are left out, so list positions do not map to fixed types
            // and the click handler matches on item text instead.
            if (OEM_Info.OEM.PyroMini_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 1, Text = OEM_Info.OEM.PyroMini });
            if (OEM_Info.OEM.FibreMini_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 2, Text = OEM_Info.OEM.FibreMini });
            if (OEM_Info.OEM.ExTemp_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 3, Text = OEM_Info.OEM.ExTemp });
            if (OEM_Info.OEM.PyroMiniBus_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 4, Text = OEM_Info.OEM.PyroMiniBus });
            if (OEM_Info.OEM.CI5344_Digi_Supported || override_ifs_not_supported)
                listView1.Items.Add(new ListViewItem { ImageIndex = 5, Text = OEM_Info.OEM.CI5344_Digi });

            // Show is modeless, so this returns at once; the device is produced later in
            // bitmapButton1_Click.
            Show();
        }

        /// <summary>
        /// Validates input, then builds one port holding one device for the chosen sensor type; on
        /// any validation error nothing is added and the form stays open.
        /// </summary>
        private void bitmapButton1_Click(object sender, EventArgs e)
        {
            int targetaddr;
            // Non-numeric text becomes 0, which then fails the 1 to 255 check below; for example
            // "abc" and "300" both end in the range message.
            if (!int.TryParse(textBox1.Text, out targetaddr))
                targetaddr = 0;

            if (listView1.SelectedIndices.Count == 0)
            {
                MessageBox.Show("Select a sensor", "Add sensor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (listView1.SelectedIndices.Count > 1)
            {
                MessageBox.Show("Select ONE sensor", "Add sensor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (targetaddr < 1 || targetaddr > 255)
            {
                // This check runs for every type, including ExTemp, whose address box is disabled
                // and whose address is fixed at 125; the box's default text of 1 lets it pass.
                MessageBox.Show("Enter an address in the range 1 - 255", "Add sensor", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only one item in the list must be selected.
            int index = listView1.SelectedIndices[0];

            // The item text is compared with each OEM name, so the branch chosen depends on the
            // display text; every branch repeats the same steps, differing only in device class
            // and serial settings.
            if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.PyroBus) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                // The new port always goes in the last slot; for example an array of 2 becomes 3
                // and the port lands at index 2, while a null array becomes length 1 with the port
                // at index 0.
                int port_index = _port_list.Length - 1;

                // A new Modbus object and request list are made for each added sensor, even when
                // the COM port matches one already in the array.
                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 9600, Parity.None, StopBits.One, 8, false);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                // The cast to byte keeps the value unchanged because the address was checked to
                // lie in 1 to 255.
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.PyroBus, new RalsaRo.PelbemexPyroBus((byte)targetaddr, RequestList), targetaddr);
                _port_list[port_index].AddDevice(device);

                // Invoke runs the callback on this form's UI thread with the device and the grown
                // array, and Hide runs only after it returns.
                this.Invoke(_add_sensor, device, _port_list);
                // Hiding rather than closing keeps the form instance for the next ShowForm call.
                Hide();
            }
            else if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.PyroMini) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                int port_index = _port_list.Length - 1;

                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 9600, Parity.None, StopBits.One, 8, false);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.PyroMini, new RalsaRo.PelbemexPyroMini((byte)targetaddr, RequestList), targetaddr);
                _port_list[port_index].AddDevice(device);

                this.Invoke(_add_sensor, device, _port_list);
                Hide();
            }
            else if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.PyroMiniBus) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                int port_index = _port_list.Length - 1;

                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 9600, Parity.None, StopBits.One, 8, false);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.PyroMiniBus, new RalsaRo.PelbemexPyroMiniBus((byte)targetaddr, RequestList), targetaddr);
                _port_list[port_index].AddDevice(device);

                this.Invoke(_add_sensor, device, _port_list);
                Hide();
            }
            else if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.CI5344_Digi) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                int port_index = _port_list.Length - 1;

                // CI5344_Digi is the only type opened at 19200 baud; the other branches use 9600
                // or, for ExTemp, 1200.
                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 19200, Parity.None, StopBits.One, 8, false);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.CI5344_Digi, new RalsaRo.PelbemexCI5344_Digi((byte)targetaddr, RequestList), targetaddr);
                _port_list[port_index].AddDevice(device);

                this.Invoke(_add_sensor, device, _port_list);
                Hide();
            }
            else if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.FibreMini) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                int port_index = _port_list.Length - 1;

                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 9600, Parity.None, StopBits.One, 8, false);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.FibreMini, new RalsaRo.PelbemexFibreMini((byte)targetaddr, RequestList), targetaddr);
                _port_list[port_index].AddDevice(device);

                this.Invoke(_add_sensor, device, _port_list);
                Hide();
            }
            else if (string.Compare(listView1.Items[index].Text, OEM_Info.OEM.ExTemp) == 0)
            {
                // Resize the port array and add a new port for this device. Increments the
                // array length.
                if (_port_list == null)
                    _port_list = new RalsaRo.ConnectedPort[1];
                else
                    Array.Resize(ref _port_list, _port_list.Length + 1);
                int port_index = _port_list.Length - 1;

                // ExTemp differs from the rest in baud rate, odd parity and the final Modbus flag.
                RalsaRo.Modbus modbus = new RalsaRo.Modbus(_port_info.comport, 1200, Parity.Odd, StopBits.One, 8, true);
                RalsaRo.InterfaceRequestList RequestList = new RalsaRo.InterfaceRequestList(modbus);

                _port_list[port_index] = new RalsaRo.ConnectedPort(_port_info.description, _port_info.comport, modbus, RequestList, true);

                RalsaRo.ConnectedDevice device;
                // The address is fixed at 125 for ExTemp; targetaddr from the text box is not used
                // in this branch.
                device = new RalsaRo.ConnectedDevice(OEM_Info.OEM.ExTemp, new RalsaRo.PelbemexExTemp(125, RequestList), 125);
                _port_list[port_index].AddDevice(device);

                this.Invoke(_add_sensor, device, _port_list);
                Hide();
            }
        }

        /// <summary>
        /// Cancels without touching the port array or calling the callback.
        /// </summary>
        private void bitmapButton2_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The address box is disabled for the ExTemp item because ExTemp uses a fixed address.
            if (listView1.SelectedIndices.Count > 0 && listView1.Items[listView1.SelectedIndices[0]].Text == OEM_Info.OEM.ExTemp)
            {
                textBox1.Enabled = false;
            }
            else
            {
                // With no selection the box stays enabled.
                textBox1.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out a fixed 640 by 480 dialog: listView1 allows one selection, textBox1 starts at
        /// 1, and bitmapButton1 (apply) and bitmapButton2 (exit) are wired to the two click
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorList));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_search;
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 40;
            this.pictureBox1.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(110, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(117, 24);
            this.label6.TabIndex = 41;
            this.label6.Text = "Sensor List";
            // 
            // listView1
            // 
            this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listView1.BackColor = System.Drawing.Color.Black;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.ForeColor = System.Drawing.Color.White;
            this.listView1.Location = new System.Drawing.Point(12, 116);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(616, 255);
            this.listView1.TabIndex = 42;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDisabled = null;
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton2.Location = new System.Drawing.Point(462, 400);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.TabIndex = 44;
            this.bitmapButton2.Click += new System.EventHandler(this.bitmapButton2_Click);
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDisabled = null;
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton1.Location = new System.Drawing.Point(552, 400);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.TabIndex = 43;
            this.bitmapButton1.Click += new System.EventHandler(this.bitmapButton1_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "b152-pyrobus.png");
            this.imageList1.Images.SetKeyName(1, "b152-pyromini_a.png");
            this.imageList1.Images.SetKeyName(2, "b152-pyromini_a.png");
            this.imageList1.Images.SetKeyName(3, "b152-extemp.png");
            this.imageList1.Images.SetKeyName(4, "b152-pyrominibus.png");
            this.imageList1.Images.SetKeyName(5, "b152-pyrominibus.png");
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(265, 412);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(110, 37);
            this.textBox1.TabIndex = 50;
            this.textBox1.Text = "1";
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow1
            // 
            this.borderWindow1.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow1.BottomLeft = false;
            this.borderWindow1.BottomRight = true;
            this.borderWindow1.ForeColor = System.Drawing.Color.White;
            this.borderWindow1.Location = new System.Drawing.Point(265, 402);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(10u));
            this.borderWindow1.Size = new System.Drawing.Size(116, 50);
            this.borderWindow1.TabIndex = 49;
            this.borderWindow1.TopLeft = true;
            this.borderWindow1.TopRight = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(12, 412);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(247, 37);
            this.label3.TabIndex = 51;
            this.label3.Text = "Slave Address:";
            // 
            // SensorList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.borderWindow1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "SensorList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "..";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
