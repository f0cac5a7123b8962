using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel
{
    public class UtilFuncs
    {
        /// <summary>
        /// Colour schemes of the candidate windows, stored by name under GlobalSetting/CandidateColor.
        /// </summary>
        public enum CandidateDisplayColor
        {
            White,
            Blue,
            Yello
        }

        /// <summary>
        /// Moves a point so that the form placed there stays inside the working area that holds
        /// the point; the left and top edges win when the form is larger than the area.
        /// </summary>
        public static Point DuckScreenBoundry(Form form, Point location)
        {
            Rectangle area = Screen.GetWorkingArea(location);
            int x = Math.Max(area.Left, Math.Min(location.X, area.Right - form.Width));
            int y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - form.Height));
            return new Point(x, y);
        }

        public static void ShowWindowWithoutActivation(IntPtr handle)
        {
            GOING.Win32.ShowWindow(handle, (int)GOING.CmdShow.SW_SHOWNOACTIVATE);
        }

        /// <summary>
        /// Adds the control's place to every testing data dump under the given name, as
        /// "handle,screenX,screenY,width,height,visible".
        /// </summary>
        internal static void EnableDumpingTestingData(Control control, string name)
        {
            GoingKernel.Instance.DumpTestingDataEvent += keyValues =>
            {
                if (control.IsDisposed)
                    return;
                Point screenPoint = control.PointToScreen(new Point(0, 0));
                keyValues[name] = string.Format("{0},{1},{2},{3},{4},{5}", control.Handle, screenPoint.X, screenPoint.Y,
                    control.Width, control.Height, control.Visible);
            };
        }
    }
}
