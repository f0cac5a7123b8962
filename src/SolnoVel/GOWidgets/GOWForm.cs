using System;
using System.Drawing;
using System.Windows.Forms;
using CSharpShareCode;

namespace SolnoVel.GOWidgets
{
    /// <summary>
    /// Base of the IME windows: a borderless top-most form that shows without taking the focus
    /// from the application being typed in, and that UIManager places.
    /// </summary>
    public class GOWForm : Form, IGoingForm
    {
        public event BeforeShowDelegate BeforeShow;
        public event RequestSetLocationDelegate OnRequestSetLocation;
        public event MoveCompletedDelegate OnMoveCompleted;

        protected UIManager m_uiManager;

        /// <summary>
        /// When set, a UI method that arrives after the form is disposed is dropped.
        /// </summary>
        protected bool m_discardDelayedMethod = false;

        public GOWForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void SetVisibleCore(bool value)
        {
            if (value && !Visible && BeforeShow != null)
                BeforeShow();
            base.SetVisibleCore(value);
        }

        public bool IsVisible
        {
            get { return Visible; }
        }

        public virtual Point DragPoint
        {
            get { return Location; }
        }

        public void SetLocation(Point location)
        {
            SyncInvokeUIMethod("SetLocation", delegate() { Location = location; });
        }

        public void SetUIManager(UIManager manager)
        {
            m_uiManager = manager;
        }

        public virtual void CompModeChanged()
        {
        }

        protected void TriggerOnRequestSetLocation(int x, int y, OtherArgs args)
        {
            if (OnRequestSetLocation != null)
                OnRequestSetLocation(new Point(x, y), args);
        }

        protected void TriggerOnMoveCompleted()
        {
            if (OnMoveCompleted != null)
                OnMoveCompleted();
        }

        /// <summary>
        /// Runs the method on the form's thread; a failure is logged under the given name.
        /// </summary>
        protected void SyncInvokeUIMethod(string name, MethodInvoker method)
        {
            try
            {
                if (IsDisposed && m_discardDelayedMethod)
                    return;
                if (InvokeRequired)
                    Invoke(method);
                else
                    method();
            }
            catch (Exception e)
            {
                FileLogController.WriteToErrLog(name, e);
            }
        }

        /// <summary>
        /// Adds this form's place to every testing data dump, under the given name.
        /// </summary>
        public void EnableDumpingTestingData(string name)
        {
            UtilFuncs.EnableDumpingTestingData(this, name);
        }
    }
}
