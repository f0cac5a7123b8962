using System.ComponentModel;
using System.Windows.Forms;

namespace SolnoVel.GOWidgets
{
    public class GOWPanel : Panel
    {
        public GOWPanel(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Adds this panel's place to every testing data dump, under the given name.
        /// </summary>
        public void EnableDumpingTestingData(string name)
        {
            UtilFuncs.EnableDumpingTestingData(this, name);
        }
    }
}
