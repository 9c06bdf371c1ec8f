using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Detailed : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Detailed") == 0;
        }

        public Panel_Detailed(GenericModbusDevice device, ChangePageDelegate ChangePage, LockControl lockControl, Units units, DataLogging Logger)
        {
        }
    }
}
