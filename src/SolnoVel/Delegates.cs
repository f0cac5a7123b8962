/*
 * Declares callback signatures for move completion and for location-change requests, one of which
 * carries a Point.
 */
using System.Drawing;

namespace SolnoVel
{
    public delegate void MoveCompletedDelegate();

    public delegate void RequestSetLocationDelegate(Point location, OtherArgs args);

    public delegate void RequestSetLocationWithoutParamsDelegate();
}
