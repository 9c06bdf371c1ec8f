using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RalsaRo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelbeDex.Tests
{
    /// <summary>
    /// One sensor stand-in (stubs/sensor/slave.py) behind its own socat pty pair; Port is the
    /// program's side. The test process needs the pty shim preloaded (stubs/with-standins.sh).
    /// </summary>
    sealed class SimulatedSensor : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "pelbedex-test-" + Guid.NewGuid().ToString("N"));
        readonly Process _socat, _slave;
        readonly bool _bytes;
        public readonly string Port;

        public static string Stubs
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "stubs", "sensor", "slave.py")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "stubs");
            }
        }

        public SimulatedSensor(string map, int slave)
        {
            Directory.CreateDirectory(_dir);
            Port = Path.Combine(_dir, "port");
            string far = Path.Combine(_dir, "sensor"), mapFile = Path.Combine(Stubs, "sensor", "maps", map + ".map");
            _bytes = File.ReadAllText(mapFile).Contains("addressing bytes");
            _socat = Process.Start("socat", "PTY,link=" + Port + ",raw,echo=0 PTY,link=" + far + ",raw,echo=0");
            Wait(() => File.Exists(far) && File.Exists(Port), 5);
            _slave = Process.Start("python3", string.Format("\"{0}\" --port {1} --slave {2} --map \"{3}\" --dump {4}",
                Path.Combine(Stubs, "sensor", "slave.py"), far, slave, mapFile, Path.Combine(_dir, "memory")));
            Wait(() => File.Exists(Path.Combine(_dir, "memory")), 5);
        }

        /// <summary>The 16-bit value at a register address, as the sensor holds it now.</summary>
        public int Word(int address)
        {
            byte[] memory = File.ReadAllBytes(Path.Combine(_dir, "memory"));
            int at = _bytes ? address : address * 2;
            return (memory[at] << 8) | memory[at + 1];
        }

        /// <summary>The 32-bit value in two registers, low word first.</summary>
        public uint Long(int address)
        {
            return (uint)Word(address) | ((uint)Word(address + (_bytes ? 2 : 1)) << 16);
        }

        public float Float(int address)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Long(address)), 0);
        }

        public void Pause() { Signal("STOP"); }
        public void Resume() { Signal("CONT"); }

        void Signal(string name)
        {
            Process.Start("kill", "-" + name + " " + _slave.Id).WaitForExit();
        }

        public void Dispose()
        {
            Resume();
            foreach (var process in new[] { _slave, _socat })
                if (!process.HasExited) process.Kill();
            Directory.Delete(_dir, true);
        }

        public static void Wait(Func<bool> condition, double seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// A sensor stand-in of one family with its panel added to a main window as the program
    /// joins them, once its first readings and calibration are in.
    /// </summary>
    sealed class Rig : IDisposable
    {
        public readonly SimulatedSensor Sensor;
        public readonly SplashScreen Splash;
        public readonly GenericModbusDevice Device;

        public Rig(string family)
        {
            Sensor = new SimulatedSensor(family, family == "extemp" ? 125 : 1);
            // Sensor List offers CI5344 only when the OEM supports it; the program keeps it off.
            OEM_Info.OEM.CI5344_Digi_Supported = family == "ci5344";
            if (family == "extemp")
                Splash = Ui.AddSensor(Sensor.Port, OEM_Info.OEM.ExTemp, null, null);
            else
                Splash = Ui.AddSensor(Sensor.Port, "", Models[family], "1");
            Device = Ui.Field<GenericModbusDevice>(Panel, "_device");
            Assert.True(Run(() => Device.Get("Gain") != null));
        }

        static readonly Dictionary<string, string> Models = new Dictionary<string, string>
        {
            { "pyrobus", OEM_Info.OEM.PyroBus }, { "pyromini", OEM_Info.OEM.PyroMini },
            { "pyrominibus", OEM_Info.OEM.PyroMiniBus }, { "fibremini", OEM_Info.OEM.FibreMini },
            { "ci5344", OEM_Info.OEM.CI5344_Digi },
        };

        public Control Panel { get { return Ui.Field<UpdateableUserControl[]>(Splash, "sensor_panels")[0]; } }

        /// <summary>Changes page as a page's button does, and returns the page shown.</summary>
        public T Open<T>(PageListItem page) where T : Control
        {
            Ui.Call(Panel, "ChangePage", page);
            return Ui.Find<T>(Panel);
        }

        public bool Run(Func<bool> condition, double seconds = 10)
        {
            return Ui.Run(Splash, condition, seconds);
        }

        public void Dispose()
        {
            OEM_Info.OEM.CI5344_Digi_Supported = false;
            Splash.Dispose();
            Sensor.Dispose();
        }
    }

    /// <summary>Reaches the program's private members the way its own events would.</summary>
    static class Ui
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        public static object Call(object target, string method, params object[] args)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var found = type.GetMethod(method, Any);
                if (found != null) return found.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, method);
        }

        public static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var found = type.GetField(name, Any);
                if (found != null) return (T)found.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Click(object control, string handler)
        {
            Call(control, handler, control, EventArgs.Empty);
        }

        public static T Find<T>(Control root) where T : Control
        {
            if (root is T) return (T)root;
            foreach (Control child in root.Controls)
            {
                var found = Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        public static string Text(Control page, string name)
        {
            return page.Controls.Find(name, true)[0].Text;
        }

        public static void Type(Control page, string name, string text)
        {
            page.Controls.Find(name, true)[0].Text = text;
        }

        /// <summary>Runs the action and answers every message box it shows; returns their texts.</summary>
        public static List<string> Messages(Action action)
        {
            var texts = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    texts.Add(Field<string>(box, "msgbox_text"));
                    box.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); }
            return texts;
        }

        /// <summary>
        /// A main window with a sensor added through Connection List (and Sensor List for a plain
        /// port), as a user adds one.
        /// </summary>
        public static SplashScreen AddSensor(string port, string adapter, string model, string address)
        {
            var splash = new SplashScreen();
            splash.Show();
            var add = (AddSensorDelegate)Delegate.CreateDelegate(typeof(AddSensorDelegate), splash,
                typeof(SplashScreen).GetMethod("AddSensorPanel", Any));
            var connections = Field<ConnectionList>(splash, "connection_list");
            var ports = Field<ConnectedPort[]>(splash, "port_list");
            connections.ShowForm(add, new[] { new PortInfo(adapter, port, ports) }, ref ports);
            Field<ListView>(connections, "listView1").Items[0].Selected = true;
            Click(connections, "bitmapButton1_Click");
            if (model != null)
            {
                var sensors = Field<SensorList>(connections, "_add_sensor_form");
                var list = Field<ListView>(sensors, "listView1");
                list.Items.Cast<ListViewItem>().First(i => i.Text == model).Selected = true;
                Field<TextBox>(sensors, "textBox1").Text = address;
                Click(sensors, "bitmapButton1_Click");
            }
            return splash;
        }

        /// <summary>Ticks the main window's timer, as it runs every 100 ms, until the condition holds.</summary>
        public static bool Run(SplashScreen splash, Func<bool> condition, double seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Click(splash, "timer1_Tick");
                Application.DoEvents();
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
