/*
 * A ListView that shows candidates in a top-level window that never takes focus. CreateParams
 * drops the parent and adds no-activate and IME styles, WndProc refuses mouse activation, and Show
 * displays it without activating it. Each left-button release becomes one CandidateMouseUp event,
 * raised either from the raw message in WndProc or from OnMouseUp, with m_isLButtonUpHandled
 * stopping a second report. Row height is set through a one-pixel-wide image list.
 */
namespace SolnoVel.GOWidgets
{
    using GOING;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GOWListView : ListView
    {
        /// <summary>
        /// When set before construction, the constructor creates the native window at once through
        /// Prepare.
        /// </summary>
        public static bool IsInTestMode;
        
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.MouseEventHandler CandidateMouseUpEvent;
        private System.ComponentModel.IContainer components;
        private int m_rowHeight = 25;
        private bool m_isLButtonUpHandled;
        
        public GOWListView()
        {
            this.InitializeComponent();
            
            if (IsInTestMode)
            {
                Prepare();
            }
            
            // The control paints everything itself in one buffered pass, and EnableNotifyMessage
            // routes messages through OnNotifyMessage.
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint |
                      ControlStyles.EnableNotifyMessage | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
        }

        public GOWListView(System.ComponentModel.IContainer container) : this()
        {
            container.Add(this);
        }

        protected override void OnNotifyMessage(System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x14)
            {
                m.Msg = 0x00;
            }
            base.OnNotifyMessage(m);
        }
        
        protected override CreateParams CreateParams {
            get {
                CreateParams CP = base.CreateParams;
                CP.Parent = IntPtr.Zero;
                CP.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
                CP.ClassStyle |= 0x10800; // CS_IME | CS_SAVEBITS
                return CP;
            }
        }
        
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x21: // WM_MOUSEACTIVATE
                    //Prevent clicking the candidates causing the window to activate
                    m.Result = (IntPtr)4;
                    // Returning before base.WndProc keeps the default handler from replacing this
                    // result.
                    return; 
                case 0x202: // WM_LBUTTONUP
                    int iLow;
                    int iHigh;

                    // LParam packs client coordinates, x in the low 16 bits and y above them;
                    // 0x00280010 gives x=16, y=40.
                    iLow = m.LParam.ToInt32() & 0xffff;
                    iHigh = (int)m.LParam >> 16;                            
                    MouseEventArgs mea = new MouseEventArgs(MouseButtons.Left, 1, iLow, iHigh, 0);
                    // Set before base.WndProc runs, so a MouseUp that the base raises for this
                    // same release is skipped in OnMouseUp.
                    m_isLButtonUpHandled = true;
                    if (CandidateMouseUpEvent != null)
                    {
                        CandidateMouseUpEvent(this, mea);
                    }
                    break;
            }
            base.WndProc(ref m);
        }
        
        /// <summary>
        /// Where the button-up message never reaches WndProc (Mono hands it to an inner item
        /// control), the MouseUp event carries the click instead, so each click is told once.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !m_isLButtonUpHandled && CandidateMouseUpEvent != null)
            {
                CandidateMouseUpEvent(this, e);
            }
            m_isLButtonUpHandled = false;
            base.OnMouseUp(e);
        }

        public void Show()
        {
            // Clearing the parent makes the list appear as its own top-level window rather than
            // inside a form.
            GOING.Win32.SetParent(this.Handle, IntPtr.Zero);  
            UtilFuncs.ShowWindowWithoutActivation(this.Handle);
        }
        
        public event System.Windows.Forms.MouseEventHandler CandidateMouseUp
        {
            add
            {
                lock (this)
                {
                    CandidateMouseUpEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    CandidateMouseUpEvent -= value;
                }
            }
        }

        public void Prepare()
        {
            if (this.Handle == IntPtr.Zero)
            {
                this.CreateControl();
            }
        }

        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        public int RowHeight
        {
            get
            {
                return m_rowHeight;
            }
            set
            {
                m_rowHeight = value;
                // Each set makes a new image list registered with components, so it is disposed
                // along with them. Its one-pixel-wide image of height m_rowHeight makes each row
                // at least that tall; RowHeight = 30 gives 30-pixel rows.
                imageList1 = new System.Windows.Forms.ImageList(components);
                imageList1.ImageSize = new Size(1, m_rowHeight);
                this.SmallImageList = imageList1;                
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A call from another thread is re-run on the UI thread. If that thread has ended, the
            // exception is swallowed and nothing is disposed.
            if (this.InvokeRequired)
            {
                try
                {
                    Invoke(new MethodInvoker(delegate { Dispose(disposing); }));
                }
                catch (InvalidAsynchronousStateException)
                {
                }                
            }
            else
            {
                
                // Without a window handle the method returns here, so neither components nor the
                // base control are disposed.
                if (this.IsHandleCreated == false)
                {
                    return;
                }
                if(disposing && (components != null)) 
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
        }        
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
