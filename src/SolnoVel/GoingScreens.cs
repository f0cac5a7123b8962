using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel
{
    /// <summary>
    /// The monitors as System.Windows.Forms.Screen reports them.
    /// </summary>
    public class GoingScreens : IGoingScreens
    {
        public Rectangle GetWorkingArea(Point location)
        {
            return Screen.GetWorkingArea(location);
        }

        public Rectangle[] WorkingAreas
        {
            get { return Array.ConvertAll(Screen.AllScreens, screen => screen.WorkingArea); }
        }

        public int GetScreenId(Point location)
        {
            return Array.IndexOf(Screen.AllScreens, Screen.FromPoint(location));
        }

        /// <summary>
        /// The caret of the focused window is not known to this process, so it gives Point.Empty,
        /// which UIManager reads as "unknown".
        /// </summary>
        public Point GetCaretLocation()
        {
            return Point.Empty;
        }
    }
}
