// Stand-in for the FTDI D2XX driver's managed wrapper (FTD2XX_NET), which needs a device driver
// this machine lacks. It reports the adapters named by the environment setting FTDI_ADAPTERS,
// "description=port;description=port" (for example "Loop Configuration Tool=/dev/ttyUSB4"),
// and none when that is unset. Only the members the program calls are here.
using System;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_INVALID_HANDLE,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED
        }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
            public string Description;
        }

        private readonly string[][] _adapters;
        private int _open = -1;

        public FTDI()
        {
            string setting = Environment.GetEnvironmentVariable("FTDI_ADAPTERS") ?? "";
            string[] entries = setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            _adapters = new string[entries.Length][];
            for (int i = 0; i < entries.Length; i++)
            {
                int eq = entries[i].LastIndexOf('=');
                _adapters[i] = eq < 0 ? new[] { entries[i], "" } : new[] { entries[i].Substring(0, eq), entries[i].Substring(eq + 1) };
            }
        }

        public FT_STATUS GetNumberOfDevices(ref UInt32 devcount)
        {
            devcount = (UInt32)_adapters.Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            for (int i = 0; i < devicelist.Length && i < _adapters.Length; i++)
                devicelist[i] = new FT_DEVICE_INFO_NODE { SerialNumber = "FT" + i.ToString("D6"), Description = _adapters[i][0] };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            for (int i = 0; i < _adapters.Length; i++)
            {
                if (serialnumber == "FT" + i.ToString("D6"))
                {
                    _open = i;
                    return FT_STATUS.FT_OK;
                }
            }
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS GetCOMPort(out string ComPortName)
        {
            ComPortName = _open < 0 ? "" : _adapters[_open][1];
            return _open < 0 ? FT_STATUS.FT_DEVICE_NOT_OPENED : FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            if (_open < 0)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            _open = -1;
            return FT_STATUS.FT_OK;
        }
    }
}
