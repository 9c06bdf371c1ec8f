/*
 * Shows a live temperature reading and several diagnostic values from a Modbus device on a 640x480
 * panel, with buttons that switch pages and start or stop data logging. The constructor stores the
 * shared device, units, lock and logger objects, sets the lock and settings buttons from the lock
 * state, hides the diagnostic labels and fills every label once through UpdateData. UpdateData
 * reads named values from the device and formats the temperatures through Units. timer1 re-aligns
 * itself to the wall clock on each tick and flips _flash, which UpdateData uses to blink the
 * logging icon. While device data is invalid, each tick also paints the labels red and alternates
 * the COM marker's colours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RalsaRo;
using PelbeDex.Properties;

namespace PelbeDex
{
    public class Panel_Temperature : MiddleClass
    {
        protected GenericModbusDevice _device;
        protected ChangePageDelegate _changepage;
        protected LockControl _lockControl;
        protected Units _units;
        protected DataLogging _logger;
        /// <summary>
        /// Flipped on every timer tick; while logging, the logging icon is shown only in ticks
        /// where this is true, so it blinks.
        /// </summary>
        protected bool _flash;

        public override bool IsType(string id)
        {
            // string.Compare is case-sensitive, so only the exact text "Panel_Temperature"
            // matches.
            if (string.Compare(id, "Panel_Temperature") == 0)
                return true;

            return false;
        }

        public Panel_Temperature(GenericModbusDevice device, ChangePageDelegate ChangePage, LockControl lockControl, Units units, DataLogging Logger)
        {
            InitializeComponent();

            _device = device;
            _units = units;
            _changepage = ChangePage;
            _lockControl = lockControl;
            _logger = Logger;
            _flash = true;

            // The lock state is read only here. When unlocked, the button shows the images keyed
            // "lock" at indexes 0 and 1 and settings is enabled; otherwise it shows the "unlock"
            // images at 2 and 3.
            if (_lockControl.Unlocked)
            {
                lockButton.Image_ButtonUp     = imageList1.Images[0];
                lockButton.Image_ButtonDown   = imageList1.Images[1];
                settingsButton.Enabled = true;
            }
            else
            {
                lockButton.Image_ButtonUp     = imageList1.Images[2];
                lockButton.Image_ButtonDown   = imageList1.Images[3];
                settingsButton.Enabled = false;
            }

            // These diagnostic labels start hidden, but UpdateData still writes their text.
            V_OTS_label.Visible = false;
            V_ATS_label.Visible = false;
            V_COMP_label.Visible = false;
            SensorTemp_label.Visible = false;
            PCB_Temp_label.Visible = false;

            UpdateData();
        }

        public override void UpdateData()
        {
            // While logging with _flash false, control falls to the next test, so the scheduled
            // icon shows instead if _daPrimed is set; otherwise both icons are hidden.
            if ((_logger.IsLogging()) && (_flash == true))
            {
                pictureBox1.Show();
                pictureBox2.Hide();
            }
            else if (_logger._daPrimed == true)
            {
                pictureBox1.Hide();
                pictureBox2.Show();
            }
            else
            {
                pictureBox1.Hide();
                pictureBox2.Hide();
            }

            // Indexes follow the imageList2 keys: 3 to 5 are the stop images, 6 the scheduled
            // image, and 0 to 2 the go images. The button is disabled only while primed but not
            // logging.
            if (_logger.IsLogging())
            {
                LogButton.Image_ButtonUp     = imageList2.Images[3];
                LogButton.Image_ButtonDown   = imageList2.Images[4];
                LogButton.Image_ButtonDisabled = imageList2.Images[5];
                LogButton.Enabled            = true;
            }
            else if (_logger._daPrimed == true)
            {
                LogButton.Image_ButtonUp       =        imageList2.Images[6];
                LogButton.Image_ButtonDown     =        imageList2.Images[6];
                LogButton.Image_ButtonDisabled =        imageList2.Images[6];
                LogButton.Enabled              = false;
            }
            else
            {
                LogButton.Image_ButtonUp     = imageList2.Images[0];
                LogButton.Image_ButtonDown   = imageList2.Images[1];
                LogButton.Image_ButtonDisabled = imageList2.Images[2];
                LogButton.Enabled            = true;
            }

            label9.Text = System.DateTime.Now.ToString();

            // Each value sits in its own try block, so a failing read leaves the other labels
            // updated. ArgumentException shows question marks or blank text, depending on the
            // label, and NullReferenceException shows dashes.
            if (_device.DataValid())
            {
                try // Filtered temp
                {
                    // The (float) cast unboxes, so Get must return a boxed float for this name.
                    // Example: 23.46 formatted with F1 gives "23.5", followed by the unit string.
                    float temp = (float)_device.Get("FilteredTemp");
                    label1.Text = string.Format("{0:F1}", ((_units.Format(temp)))) + _units.UnitString();
                }
                catch (ArgumentException)
                {
                    label1.Text = "????????";
                }
                catch (NullReferenceException)
                {
                    label1.Text = "------" + _units.UnitString();
                }

                try // Sensor temp
                {
                    float temp = (float)_device.Get("SensorTemp");
                    SensorTemp_label.Text = string.Format("{0:F1}", (_units.Format(temp))) + _units.UnitString();
                }
                catch (ArgumentException)
                {
                    SensorTemp_label.Text = "????????";
                }
                catch (NullReferenceException)
                {
                    SensorTemp_label.Text = "------" + _units.UnitString();
                }

                try // OTS VADC
                {
                    // Shown to four decimal places with no unit conversion and no unit suffix.
                    V_OTS_label.Text = string.Format("{0:F4}", (float)_device.Get("V_OTS"));
                }
                catch (ArgumentException)
                {
                    V_OTS_label.Text = "????????";
                }
                catch (NullReferenceException)
                {
                    V_OTS_label.Text = "------";
                }

                try // OTS2 VADC
                {
                    V_COMP_label.Text = string.Format("{0:F4}", (float)_device.Get("V_OTS2"));
                }
                catch (ArgumentException)
                {
                    V_COMP_label.Text = "";
                }
                catch (NullReferenceException)
                {
                    V_COMP_label.Text = "------";
                }

                
                try // Fail count
                {
                    // The (uint) cast requires Get to return a boxed uint; D prints it with no
                    // grouping or decimals.
                    V_ATS_label.Text = string.Format("{0:D}", (uint)_device.Get("FailCount"));
                }
                catch (ArgumentException)
                {
                    V_ATS_label.Text = "";
                }
                catch (NullReferenceException)
                {
                    V_ATS_label.Text = "------";
                }

                try // PCB Temp
                {
                    float temp = (float)_device.Get("CJTemp");
                    PCB_Temp_label.Text = string.Format("{0:F1}", (_units.Format(temp))) + _units.UnitString();
                }
                catch (ArgumentException)
                {
                    PCB_Temp_label.Text = "";
                }
                catch (NullReferenceException)
                {
                    PCB_Temp_label.Text = "------" + _units.UnitString();
                }

            }
            else
            {
                // Without valid data every label shows dashes, and the unit string is added only
                // to the three temperature labels.
                label1.Text = "------" + _units.UnitString();
                V_OTS_label.Text = "------";
                SensorTemp_label.Text = "------" + _units.UnitString();
                V_ATS_label.Text = "------";
                PCB_Temp_label.Text = "------" + _units.UnitString();
                V_COMP_label.Text = "------";
            }
        }

        private void graphButton_Click(object sender, EventArgs e)
        {
            // Invoke runs the page-change delegate on this control's UI thread and waits for it to
            // finish.
            this.Invoke(_changepage, PageListItem.P_Graph);
        }

        private void settingsButton_Click(object sender, EventArgs e)
        {
            this.Invoke(_changepage, PageListItem.P_Settings);
        }

        private void detailedButton_Click(object sender, EventArgs e)
        {
            this.Invoke(_changepage, PageListItem.P_TempDetailed);
        }

        private void unlockButton_Click(object sender, EventArgs e)
        {
            this.Invoke(_changepage, PageListItem.P_Unlock);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Ticks are pulled onto the 0 ms and 500 ms marks of each second. Example: at 100 ms
            // the interval becomes 400, so the next tick comes near 500; at 480 it becomes 520, so
            // the next tick comes near 0; at 800 it becomes 700, landing near the next 500.
            if (System.DateTime.Now.Millisecond < 250)
            {
                timer1.Interval = 500 - System.DateTime.Now.Millisecond;
            }
            else if (System.DateTime.Now.Millisecond > 750)
            {
                timer1.Interval = 1500 - System.DateTime.Now.Millisecond;
            }
            else
            {
                timer1.Interval = 1000 - System.DateTime.Now.Millisecond;
            }

            _flash = !_flash;

            // Valid data returns everything to black. COM.ForeColor is set to Black here, so the
            // first tick with invalid data takes the white-background branch.
            if (_device.DataValid())
            {
                COM.ForeColor = Color.Black;
                COM.BackColor = Color.Black;
                borderWindow1.ForeColor = Color.Black;
                label1.BackColor = Color.Black;
                V_ATS_label.BackColor = Color.Black;
                V_OTS_label.BackColor = Color.Black;
                V_COMP_label.BackColor = Color.Black;
                PCB_Temp_label.BackColor = Color.Black;
                SensorTemp_label.BackColor = Color.Black;
            }
            else
            {
                // COM's current foreground colour decides the next state, so COM alternates
                // between white-on-red and red-on-white on each tick while data stays invalid.
                if (COM.ForeColor == Color.Red)
                {
                    COM.BackColor = Color.Red;
                    COM.ForeColor = Color.White;
                    borderWindow1.ForeColor = Color.Red;
                    label1.BackColor = Color.Red;
                    V_ATS_label.BackColor = Color.Red;
                    V_OTS_label.BackColor = Color.Red;
                    V_COMP_label.BackColor = Color.Red;
                    PCB_Temp_label.BackColor = Color.Red;
                    SensorTemp_label.BackColor = Color.Red;
                }
                else
                {
                    COM.BackColor = Color.White;
                    COM.ForeColor = Color.Red;
                    borderWindow1.ForeColor = Color.Red;
                    label1.BackColor = Color.Red;
                    V_ATS_label.BackColor = Color.Red;
                    V_OTS_label.BackColor = Color.Red;
                    V_COMP_label.BackColor = Color.Red;
                    PCB_Temp_label.BackColor = Color.Red;
                    SensorTemp_label.BackColor = Color.Red;
                }
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {
            // The displayed units change through the shared Units object. When logging, a note and
            // a fresh Header are written to the log.
            _units.Toggle();
            if (_logger.IsLogging())
            {
                _logger.LogText(Environment.NewLine + "Units changed" + Environment.NewLine);
                _logger.Header();
            }
        }

        private void LogButton_Click(object sender, EventArgs e)
        {
            // StartLogging and FinishLogging are chosen from the logger's current state, not from
            // the button image.
            if (_logger.IsLogging())
                _logger.FinishLogging();
            else
                _logger.StartLogging();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns timer1 and both image lists, because they were created with it, so
            // disposing it stops the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the panel and wires the click and tick handlers. imageList1 and imageList2 are
        /// read by index in the constructor and UpdateData, so reordering their images changes
        /// which picture each state shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Panel_Temperature));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.userControl11 = new PelbeDex.Line();
            this.V_COMP_label = new System.Windows.Forms.Label();
            this.PCB_Temp_label = new System.Windows.Forms.Label();
            this.V_ATS_label = new System.Windows.Forms.Label();
            this.SensorTemp_label = new System.Windows.Forms.Label();
            this.V_OTS_label = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.line1 = new PelbeDex.Line();
            this.COM = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.LogButton = new PelbeDex.BitmapButton();
            this.lockButton = new PelbeDex.BitmapButton();
            this.settingsButton = new PelbeDex.BitmapButton();
            this.detailedButton = new PelbeDex.BitmapButton();
            this.graphButton = new PelbeDex.BitmapButton();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "b152-lock.png");
            this.imageList1.Images.SetKeyName(1, "b152-lock-p.png");
            this.imageList1.Images.SetKeyName(2, "b152-unlock.png");
            this.imageList1.Images.SetKeyName(3, "b152-unlock-p.png");
            // 
            // userControl11
            // 
            this.userControl11.BackColor = System.Drawing.Color.Transparent;
            this.userControl11.ForeColor = System.Drawing.Color.White;
            this.userControl11.LineSize = new System.Drawing.Size(640, 0);
            this.userControl11.LineWidth = 4;
            this.userControl11.Location = new System.Drawing.Point(0, 35);
            this.userControl11.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.userControl11.Name = "userControl11";
            this.userControl11.Size = new System.Drawing.Size(640, 21);
            this.userControl11.TabIndex = 32;
            // 
            // V_COMP_label
            // 
            this.V_COMP_label.AutoSize = true;
            this.V_COMP_label.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.V_COMP_label.ForeColor = System.Drawing.Color.White;
            this.V_COMP_label.Location = new System.Drawing.Point(102, 314);
            this.V_COMP_label.Name = "V_COMP_label";
            this.V_COMP_label.Size = new System.Drawing.Size(52, 24);
            this.V_COMP_label.TabIndex = 28;
            this.V_COMP_label.Text = "------";
            // 
            // PCB_Temp_label
            // 
            this.PCB_Temp_label.AutoSize = true;
            this.PCB_Temp_label.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PCB_Temp_label.ForeColor = System.Drawing.Color.White;
            this.PCB_Temp_label.Location = new System.Drawing.Point(190, 314);
            this.PCB_Temp_label.Name = "PCB_Temp_label";
            this.PCB_Temp_label.Size = new System.Drawing.Size(52, 24);
            this.PCB_Temp_label.TabIndex = 25;
            this.PCB_Temp_label.Text = "------";
            // 
            // V_ATS_label
            // 
            this.V_ATS_label.AutoSize = true;
            this.V_ATS_label.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.V_ATS_label.ForeColor = System.Drawing.Color.White;
            this.V_ATS_label.Location = new System.Drawing.Point(190, 290);
            this.V_ATS_label.Name = "V_ATS_label";
            this.V_ATS_label.Size = new System.Drawing.Size(52, 24);
            this.V_ATS_label.TabIndex = 24;
            this.V_ATS_label.Text = "------";
            // 
            // SensorTemp_label
            // 
            this.SensorTemp_label.AutoSize = true;
            this.SensorTemp_label.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SensorTemp_label.ForeColor = System.Drawing.Color.White;
            this.SensorTemp_label.Location = new System.Drawing.Point(278, 290);
            this.SensorTemp_label.Name = "SensorTemp_label";
            this.SensorTemp_label.Size = new System.Drawing.Size(52, 24);
            this.SensorTemp_label.TabIndex = 23;
            this.SensorTemp_label.Text = "------";
            // 
            // V_OTS_label
            // 
            this.V_OTS_label.AutoSize = true;
            this.V_OTS_label.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.V_OTS_label.ForeColor = System.Drawing.Color.White;
            this.V_OTS_label.Location = new System.Drawing.Point(102, 290);
            this.V_OTS_label.Name = "V_OTS_label";
            this.V_OTS_label.Size = new System.Drawing.Size(52, 24);
            this.V_OTS_label.TabIndex = 22;
            this.V_OTS_label.Text = "------";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(260, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(369, 26);
            this.label9.TabIndex = 15;
            this.label9.Text = "..";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 114F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 125);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 176);
            this.label1.TabIndex = 0;
            this.label1.Text = "123.4°C";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // line1
            // 
            this.line1.BackColor = System.Drawing.Color.Transparent;
            this.line1.ForeColor = System.Drawing.Color.White;
            this.line1.LineSize = new System.Drawing.Size(640, 0);
            this.line1.LineWidth = 4;
            this.line1.Location = new System.Drawing.Point(0, 358);
            this.line1.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(640, 10);
            this.line1.TabIndex = 33;
            // 
            // COM
            // 
            this.COM.AutoSize = true;
            this.COM.BackColor = System.Drawing.Color.Black;
            this.COM.Font = new System.Drawing.Font("Arial Narrow", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.COM.Location = new System.Drawing.Point(598, 335);
            this.COM.Name = "COM";
            this.COM.Size = new System.Drawing.Size(39, 20);
            this.COM.TabIndex = 36;
            this.COM.Text = "COM";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // borderWindow1
            // 
            this.borderWindow1.BackColor = System.Drawing.Color.Black;
            this.borderWindow1.BottomLeft = false;
            this.borderWindow1.BottomRight = false;
            this.borderWindow1.Location = new System.Drawing.Point(0, 37);
            this.borderWindow1.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(0u));
            this.borderWindow1.Size = new System.Drawing.Size(640, 320);
            this.borderWindow1.TabIndex = 37;
            this.borderWindow1.TopLeft = false;
            this.borderWindow1.TopRight = false;
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "b152-go.png");
            this.imageList2.Images.SetKeyName(1, "b152-go-p.png");
            this.imageList2.Images.SetKeyName(2, "b152-go-d.png");
            this.imageList2.Images.SetKeyName(3, "b152-stop.png");
            this.imageList2.Images.SetKeyName(4, "b152-stop-p.png");
            this.imageList2.Images.SetKeyName(5, "b152-stop-d.png");
            this.imageList2.Images.SetKeyName(6, "b152-scheduled-d.png");
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.i_logging;
            this.pictureBox1.Location = new System.Drawing.Point(108, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 24);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 39;
            this.pictureBox1.TabStop = false;
            // 
            // LogButton
            // 
            this.LogButton.Image_ButtonDisabled = global::PelbeDex.Properties.Resources.b152_go_d;
            this.LogButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_go_p;
            this.LogButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_go;
            this.LogButton.Location = new System.Drawing.Point(178, 382);
            this.LogButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.LogButton.Name = "LogButton";
            this.LogButton.Size = new System.Drawing.Size(76, 76);
            this.LogButton.TabIndex = 38;
            this.LogButton.Click += new System.EventHandler(this.LogButton_Click);
            // 
            // lockButton
            // 
            this.lockButton.Image_ButtonDisabled = null;
            this.lockButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_unlock_p;
            this.lockButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_unlock;
            this.lockButton.Location = new System.Drawing.Point(74, 382);
            this.lockButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.lockButton.Name = "lockButton";
            this.lockButton.Size = new System.Drawing.Size(76, 76);
            this.lockButton.TabIndex = 35;
            this.lockButton.Click += new System.EventHandler(this.unlockButton_Click);
            // 
            // settingsButton
            // 
            this.settingsButton.Image_ButtonDisabled = global::PelbeDex.Properties.Resources.b152_settings_d;
            this.settingsButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_settings_p;
            this.settingsButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_settings;
            this.settingsButton.Location = new System.Drawing.Point(386, 382);
            this.settingsButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.settingsButton.Name = "settingsButton";
            this.settingsButton.Size = new System.Drawing.Size(76, 76);
            this.settingsButton.TabIndex = 34;
            this.settingsButton.Click += new System.EventHandler(this.settingsButton_Click);
            // 
            // detailedButton
            // 
            this.detailedButton.Image_ButtonDisabled = null;
            this.detailedButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_list_p;
            this.detailedButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_list;
            this.detailedButton.Location = new System.Drawing.Point(490, 382);
            this.detailedButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.detailedButton.Name = "detailedButton";
            this.detailedButton.Size = new System.Drawing.Size(76, 76);
            this.detailedButton.TabIndex = 31;
            this.detailedButton.Click += new System.EventHandler(this.detailedButton_Click);
            // 
            // graphButton
            // 
            this.graphButton.Image_ButtonDisabled = null;
            this.graphButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_graph_p;
            this.graphButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_graph;
            this.graphButton.Location = new System.Drawing.Point(282, 382);
            this.graphButton.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.graphButton.Name = "graphButton";
            this.graphButton.Size = new System.Drawing.Size(76, 76);
            this.graphButton.TabIndex = 18;
            this.graphButton.Click += new System.EventHandler(this.graphButton_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::PelbeDex.Properties.Resources.i_scheduled;
            this.pictureBox2.Location = new System.Drawing.Point(72, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 24);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 40;
            this.pictureBox2.TabStop = false;
            // 
            // Panel_Temperature
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.LogButton);
            this.Controls.Add(this.COM);
            this.Controls.Add(this.lockButton);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.detailedButton);
            this.Controls.Add(this.V_COMP_label);
            this.Controls.Add(this.PCB_Temp_label);
            this.Controls.Add(this.V_ATS_label);
            this.Controls.Add(this.SensorTemp_label);
            this.Controls.Add(this.V_OTS_label);
            this.Controls.Add(this.graphButton);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.borderWindow1);
            this.Controls.Add(this.userControl11);
            this.Name = "Panel_Temperature";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label label9;
        private ImageList imageList1;
        private BitmapButton graphButton;
        private Label V_OTS_label;
        private Label SensorTemp_label;
        private Label V_ATS_label;
        private Label PCB_Temp_label;
        private Label V_COMP_label;
        private BitmapButton detailedButton;
        private Line userControl11;
        private Line line1;
        private BitmapButton settingsButton;
        private BitmapButton lockButton;
        private Label COM;
        /// <summary>
        /// Enabled at 500 ms in InitializeComponent; timer1_Tick then replaces the interval on
        /// every tick.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private BorderWindow borderWindow1;
        private BitmapButton LogButton;
        private ImageList imageList2;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
    }
}
