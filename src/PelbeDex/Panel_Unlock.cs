using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Unlock : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Unlock") == 0;
        }

        public Panel_Unlock(ChangePageDelegate ChangePage, LockControl lockControl)
        {
        }
    }
}
