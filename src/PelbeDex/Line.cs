using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    /// <summary>
    /// A straight line from the control's top left corner across LineSize (width, height), drawn
    /// LineWidth wide in ForeColor.
    /// </summary>
    public class Line : Control
    {
        private Size _lineSize;
        private int _lineWidth = 1;

        public Line()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Size LineSize { get { return _lineSize; } set { _lineSize = value; Invalidate(); } }
        public int LineWidth { get { return _lineWidth; } set { _lineWidth = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen pen = new Pen(ForeColor, _lineWidth))
                e.Graphics.DrawLine(pen, 0, _lineWidth / 2, _lineSize.Width, _lineWidth / 2 + _lineSize.Height);
            base.OnPaint(e);
        }
    }
}
