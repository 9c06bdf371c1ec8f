using System;
using System.Windows.Forms.DataVisualization.Charting;
using RalsaRo;

namespace PelbeDex
{
    public class Panel_Graph : MiddleClass
    {
        public override bool IsType(string id)
        {
            return string.Compare(id, "Panel_Graph") == 0;
        }

        public Panel_Graph(ChangePageDelegate ChangePage, Series data1, Series data2, Units units, DataLogging Logger)
        {
        }

        public void UpdateGraph(Series data1, Series data2)
        {
        }
    }
}
