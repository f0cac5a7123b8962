/*
 * Declares a keyed store for sizes, points, integers and strings; each Load takes a fallback,
 * given directly or, for points and sizes, as a delegate that builds one.
 */
using System.Drawing;

namespace CSharpShareCode
{
    public delegate Point DefaultPointDelegate();
    public delegate Size DefaultSizeDelegate();

    public interface IStorage
    {
        void SaveSize(string key, int width, int height);
        Size LoadSize(string key, DefaultSizeDelegate defaultPoint);
        void SavePoint(string key, int x, int y);
        Point LoadPoint(string key, DefaultPointDelegate defaultPoint);
        void SaveInteger(string key, int value);
        int LoadInteger(string key, int defaultInt);
        string LoadString(string key, string defaultInt);
        void SaveString(string key, string value);
    }
}
