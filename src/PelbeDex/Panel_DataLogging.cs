using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_DataLogging : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_DataLogging") == 0;
        }

        public Panel_DataLogging(ChangePageDelegate ChangePage, DataLogging Logger)
        {
        }
    }
}
