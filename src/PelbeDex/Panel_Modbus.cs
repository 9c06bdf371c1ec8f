using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Modbus : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Modbus") == 0;
        }

        public Panel_Modbus(GenericModbusDevice device, ChangePageDelegate ChangePage)
        {
        }
    }
}
