using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms.DataVisualization.Charting;
using System.Timers;


namespace PelbeDex
{
    //------------------------------------------------------------------------------------------

    public class DataLogging // this is used by PelbeDex
    {
        /// <summary>
        /// Samples kept per file; 0 or less logs until FinishLogging is called.
        /// </summary>
        public int _NoOfSamples;   // 0 => for ever
        /// <summary>
        /// Timer ticks between samples, each tick about one second; 10 logs every tenth tick.
        /// </summary>
        public int _SamplePeriod;      // in seconds (possibly fractions of a second valid for W1000 only?) 1 = every sample, 10 = every 10th sample
        public bool _daPrimed;     // used when we are waiting to start
        public DateTime _datetime; // when to start
        public string _FileName;   // new file name each time the tab is opened

        protected Boolean _Logging;
        protected string _Title;
        protected int _LoopCount;
        protected int _SampleCount;
        protected List<LogParameter> _ParameterList;
        protected System.Timers.Timer _timer;

       public DataLogging()
        {
            _NoOfSamples = 60;

            _LoopCount = 0;
            _SamplePeriod = 1;  // 1 sample every second

            _Logging = false;

            // try to create a log file directory in "My Documents"
            string FilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + OEM_Info.OEM.ProgramName + " log files";
            if (!System.IO.Directory.Exists(FilePath))
            {
                System.IO.Directory.CreateDirectory(FilePath);
            }

            _FileName = FilePath + "\\" + DateTime.Now.ToString("dd-MM-yyyy HH-mm") + ".csv";

            _Title = null;

            _datetime = DateTime.Now;

            _ParameterList = new List<LogParameter>();

            _daPrimed = false;

            // Fires 0.5 to 1.5 s from now, e.g. at 300 ms past the second it waits 1200 ms, so
            // ticks land near the next half second.
            _timer = new System.Timers.Timer(1500 - DateTime.Now.Millisecond);     // force timeout in 1.5 seconds - then adjust accordingly
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(_Timeout);
            _timer.AutoReset = false;
            _timer.Enabled = true;

        }

        /// <summary>
        /// Ticks roughly once a second for the object's whole life, logging when active or starting
        /// a primed delayed log.
        /// </summary>
        protected void _Timeout(Object sender, ElapsedEventArgs e)  // this is elapsed event, not a forced one.
        {
            if (_Logging == true)
            {
                // here, we need to overload SampleCount as just a counter
                _LoopCount = (_LoopCount + 1) % _SamplePeriod;

                if (_LoopCount == 0)    // we want a sample now!
                {
                    Log();  // log everything in the list        
                }               
            }

            else if (_daPrimed && DateTime.Now > _datetime)    // we're primed, but not logging
            {
                StartLogging();
                _daPrimed = false;
            }                


            // and do this to "align" with the next second
            // AutoReset is off; setting Interval here restarts the one-shot timer.
            _timer.Interval = 1500 - DateTime.Now.Millisecond;     // force timeout in 1.5 seconds - then adjust accordingly
        }

        public Boolean IsLogging()
        {
            return _Logging;
        }

        public Int32 StartLogging()
        {
            // will try to start a new log file with the current filename or prefix with same settings

            return StartLogging(_FileName, _Title, _NoOfSamples, _SamplePeriod);            
        }

        public Int32 StartLogging(string FileName, string FileTitle, int NoOfSamples, int SamplePeriod)
        {            
            // Sampling only starts if the file header was written; 2 means the file could not be
            // written.
            int Status = CreateLogFile(FileName, FileTitle);
            if (Status == 0)
                Status = StartSampling(NoOfSamples, SamplePeriod);

            return Status;
        }

        public int CreateLogFile(string FileName, string FileTitle)
        {
            _FileName = FileName;
            _Title = FileTitle;

            string title;
            if (_Title != null)
                title = _Title;
            else
                title = "";            

            // include units here - date
            string datestring = "Date:," + DateTime.Now.ToString("dd/MM/yyyy");

            try
            {
                // An existing file is appended to, so a restart adds a new titled section instead
                // of overwriting.
                if (!File.Exists(_FileName))
                {
                    string[] filetemp = { title, datestring, "" };
                    File.WriteAllLines(_FileName, filetemp, Encoding.UTF8);
                }
                else
                {
                    string[] filetemp = { title, datestring, "" };
                    File.AppendAllLines(_FileName, filetemp);
                }
            }
            catch (Exception)
            {
                return 2;
            }
            // Counters restart per section so sample numbers begin at 0.
            _SampleCount = 0;       // clear
            _LoopCount = 0;          // clear
           
            return 0;
        }

        public int StartSampling(int NoOfSamples, int SamplePeriod)
        {
            _NoOfSamples = NoOfSamples;
            _SamplePeriod = SamplePeriod;

            _Logging = true;

            // Column names must be written before the first row so columns line up.
            Header();

            // Sample 0 is taken immediately, not at the next tick.
            Log();      //  logs first sample

            // align the timer to the next 1 second
            _timer.Interval = 1500 - DateTime.Now.Millisecond;     // force timeout in 1.5 seconds - then adjust accordingly


            return 0;
        }


        public void FinishLogging()
        {
            _Logging = false; // stop the clock

            try
            {
                if (File.Exists(_FileName))
                {
                    // just include a special line to end the login (makes it easier to decode with flasher?)
                    string[] filetemp = { ",,ooOoo" };
                    // End marker row so each finished section can be found in the file.
                    File.AppendAllLines(_FileName, filetemp, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
                   
            }

        }

        public void AddParameter(LogParameter Param)
        {
            _ParameterList.Add(Param);
        }

        public void ClearParameterList()
        {
            _ParameterList.Clear();
        }

        public void Log()
        {
            // sample everything in list
            string SampleData;

            // Each row begins with time and sample number, matching the two leading header columns
            // and the two empty units cells.
            SampleData = System.DateTime.Now.ToString("HH:mm:ss") + "," + _SampleCount.ToString() + ",";
            foreach (LogParameter Param in _ParameterList)
            {
                SampleData += Param.GetValueString() + ",";                
            }

            try
            {
                string[] filetemp = { SampleData };
                File.AppendAllLines(_FileName, filetemp, Encoding.UTF8);
            }
            catch (Exception)
            {
                
            }

            _SampleCount++;

            // Stops after the set count; e.g. 60 samples at period 1 gives about a minute.
            if (_SampleCount >= _NoOfSamples && _NoOfSamples > 0)    // use <>0 for ever, otherwise exit when full
            {
                FinishLogging();
            }
        }

        public int LogText(string Text)     // arbitrary text here
        {
            try
            {
                string[] filetemp = { Text };
                File.AppendAllLines(_FileName, filetemp, Encoding.UTF8);
            }
            catch (Exception)
            {                
                return 1;
            }
            
            return 0;
        }


        /// <summary>
        /// Writes two rows: parameter names, then units, in list order; parameters added after this
        /// shift columns.
        /// </summary>
        public int Header()
        {
            // takes no arguments, just || all parameters and implicit fixed
            string Texts;
            Texts = "Time,Sample No.,";
            
            foreach (LogParameter Param in _ParameterList)
            {
                Texts += Param.GetNameString() + ",";
            }

            string UnitsString;
            UnitsString = ",,";

            foreach (LogParameter Param in _ParameterList)
            {
                UnitsString += Param.GetUnitsString() + ",";
            }


            try
            {
                string[] filetemp = { Texts, UnitsString };
                File.AppendAllLines(_FileName, filetemp, Encoding.UTF8);
            }
            catch (Exception)
            {
                return 1;
            }

            return 0;
        }

        



        // misc
        public void SetTitle(string title)
        {
            _Title = title;
        }

    }    
}
