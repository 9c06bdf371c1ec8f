using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RalsaRo;

namespace PelbeDex
{
    /// <summary>
    /// The Modbus counters of each connected port's request list, refreshed every second while
    /// shown. Closing only hides it, so the main window can show it again.
    /// </summary>
    public class ModbusStats : Form
    {
        private ConnectedPort[] _port_list;

        public ModbusStats()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the main window's list of connected ports.
        /// </summary>
        public void SetPortList(ConnectedPort[] port_list)
        {
            _port_list = port_list;
            UpdateList();
        }

        private void UpdateList()
        {
            listView1.BeginUpdate();
            listView1.Items.Clear();
            if (_port_list != null)
            {
                foreach (ConnectedPort port in _port_list)
                {
                    InterfaceDiagnostics d = port.request_list.Diagnostics;
                    listView1.Items.Add(new ListViewItem(new string[] {
                        port.comport,
                        d.GoodCommCount.ToString(), d.BadCommCount.ToString(),
                        d.BadInARowCount.ToString(), d.BadInARowMax.ToString(),
                        d.TimeoutCount.ToString(), d.CRCMismatchCount.ToString(),
                        d.ReplyMismatchCount.ToString(), d.ExceptionCount.ToString(),
                        d.UnknownErrorCount.ToString() }));
                }
            }
            listView1.EndUpdate();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            if (Visible)
                UpdateList();
        }

        private void ModbusStats_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.Add("Port", 150);
            this.listView1.Columns.Add("Good", 60);
            this.listView1.Columns.Add("Bad", 60);
            this.listView1.Columns.Add("Bad in a row", 90);
            this.listView1.Columns.Add("Max bad in a row", 110);
            this.listView1.Columns.Add("Time-outs", 80);
            this.listView1.Columns.Add("CRC", 60);
            this.listView1.Columns.Add("Mismatch", 80);
            this.listView1.Columns.Add("Exception", 80);
            this.listView1.Columns.Add("Unknown", 80);
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Name = "listView1";
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // ModbusStats
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(860, 200);
            this.Controls.Add(this.listView1);
            this.Name = "ModbusStats";
            this.Text = "Modbus stats";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModbusStats_FormClosing);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Timer timer1;
    }
}
