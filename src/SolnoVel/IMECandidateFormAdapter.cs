/*
 * Shows typed-input candidates through a one-dimensional IMEMapCodeForm that is always present and
 * an IMETableForm2D that is made only on demand, and keeps both placed on screen. SetCandidates
 * parses the candidate text, passes the parsed set to the CandidateView and the 1D form, takes the
 * 1D form's size, and places both forms at the last position stored by SetLocation. SetLocation
 * damps small vertical jumps, stores the position for the next SetCandidates, and clamps it to the
 * screen. A static flag shared by all instances, set by ReloadCandidateViewConfig and cleared
 * under a lock by ReloadCandidateConfig, makes the font, layout and color reload run once per
 * request. Show, Hide, SetCandidates and SetLocation do their form work inside SyncInvokeUIMethod.
 */
using SolnoVel.GOWidgets;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SolnoVel
{
    public class IMECandidateFormAdapter : GOWForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Page numbers copied from the CandidateView by parseCandidateSequence when style 0 is
        /// applied.
        /// </summary>
        private int m_currentPage = 0;
        private int m_totalPage = 0;
        private string[] m_candidates = null;
        private int m_formStyle = 0;
        /// <summary>
        /// Adjusted composition height from the last SetLocation; duckScreenBoundry subtracts it
        /// when it moves the form above the caret.
        /// </summary>
        private int m_compHeight;
        private int m_currentCandiIndex = 0;

        /// <summary>
        /// Null until ShowSymbol or style 1 in SetListView creates it, so every reader checks for
        /// null first.
        /// </summary>
        private IMETableForm2D m_2DForm;

        public IMETableForm2D TwoDForm
        {
            get
            {
                return m_2DForm;
            }
        }

        /// <summary>
        /// Made in the constructor and disposed in Dispose, so every other method may use it
        /// without a null check.
        /// </summary>
        private IMEMapCodeForm m_1DForm;

        /// <summary>
        /// For 2D symbol table
        /// </summary>
        private char[] m_front;
        private char[] m_rear;
        private int m_tableType;

        /// <summary>
        /// Last parsed set. It starts empty, so ShowSymbol before any SetCandidates hands the table
        /// an empty set.
        /// </summary>
        private Candidates newCandidates = new Candidates();

        /// <summary>
        /// Caret position after shake damping, kept so that SetCandidates, which runs before
        /// SetLocation, can place the form at the previous spot.
        /// </summary>
        private Point m_originalCandiateLocation = new Point();

        /// <summary>
        /// Y chosen on the previous SetLocation call; PreventShaking compares new positions against
        /// it.
        /// </summary>
        private int m_rawCandidateWindowY;

        private int m_imeAppearanceSize = 1;

        /// <summary>
        /// Static, so one reload request covers every instance; it starts true so the first
        /// ReloadCandidateConfig does a full reload.
        /// </summary>
        private static bool m_isReloadCandidateViewConfig = true;
        private static object m_objReloadCandidateViewConfigLock = new object();
        CandidateView cv = new CandidateView(CandidateViewConfig.MELDANO_Default_Config);

        public IMECandidateFormAdapter()
        {
            InitializeComponent();
            m_1DForm = new IMEMapCodeForm();
            System.Windows.Forms.Application.EnableVisualStyles();
        }

        protected override void Dispose(bool disposing)
        {
            // The 1D form is disposed whatever the disposing flag is, before the designer
            // components.
            m_1DForm.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(0, 0); 
            this.Name = "IMECandidateForm";
            this.ResumeLayout(false);
        }
        #endregion

        private void IMECandidateForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.ResumeLayout(false);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        public void ShowSymbol()
        {
            if (m_2DForm == null)
            {
                m_2DForm = new IMETableForm2D(this);
            }

            // The form is created once and reused, so the current page is handed on again on
            // every show.
            m_2DForm.SetCandidates(newCandidates);
            m_2DForm.Show();
        }

        public void HideSymbol()
        {
            if (m_2DForm != null)
            {
                m_2DForm.Hide();
            }

            m_1DForm.Reset();
        }

        public void Hide()
        {
            // The 1D form is reset before it is hidden, so a later Show starts without the old
            // highlight and page.
            SyncInvokeUIMethod("Hide", new MethodInvoker(() =>
            {
                m_1DForm.Reset();
				m_1DForm.Hide();
                base.Hide();
            }));
        }

        public new void Show()
        {
            // HINT: before we show all form, we need to reload candidate config
            ReloadCandidateConfig();

            // Only the 1D form is shown here; this form's own Show is never called, and the config
            // reload runs on the calling thread before the marshalled call.
            SyncInvokeUIMethod("Show", new MethodInvoker(() =>
            {
                m_1DForm.Show();
            }));
        }

        public int GetCandWidth()
        {
            return Width;
        }

        public int GetCandHeight()
        {
            return Height;
        }

        public bool SymbolVisible()
        {
            return m_2DForm == null ? false : m_2DForm.Visible;
        }

        public void SetCurrentCandiIndex(int currentIndex)
        {
            // Kept locally and also passed to the 1D form, which draws the highlight.
            m_currentCandiIndex = currentIndex;
            m_1DForm.SetHighlightIndex(currentIndex);
        }

        public void UsePhoneticCaretMode(bool isPhoneticCaretMode)
        {
            // Sets a value on IMEDisplayBehaviorInfo rather than on this instance, so other
            // readers of that property see it too.
            IMEDisplayBehaviorInfo.GetCaretPhoneticMode = isPhoneticCaretMode;
        }

        public void SetCandiFormStyle(int mode)
        {
            // Read by SetCandidates through SetListView: 0 copies page numbers, 1 shows the 2D
            // table, and any other value does neither.
            m_formStyle = mode;
        }

        public void ReloadCandidateConfig()
        {
            lock (m_objReloadCandidateViewConfigLock)
            {
                // Nothing to do unless ReloadCandidateViewConfig has asked for a reload since the
                // last one.
                if (m_isReloadCandidateViewConfig == false)
                {
                    return;
                }

                if (cv != null)
                {
                    cv.ResetCandidateViewDisplayFont();
                    cv.ResetCandidateDisplayVerticalMode();
                    cv.SetCandidateDisplayColor(IMEDisplayBehaviorInfo.GetCandidateDisplayColor);

                    m_1DForm.ReloadCandidateViewConfig();
                }

                // Cleared even when cv is null, so the next reload waits for a new request.
                m_isReloadCandidateViewConfig = false;
            }
        }

        public void SetCandidates(string candidateSequence)
        {
            SyncInvokeUIMethod("SetCandidates", new MethodInvoker(() =>
            {
                ReloadCandidateConfig();

                //one dimensional has <MOx> and <MOx> </MO> tags
                Candidates newCandidatesSet;
                // Text that starts with '<' is read as XML and marked one-dimensional, and
                // anything else goes to the old format. An empty string makes this index throw.
                if (candidateSequence[0] == '<')
                {
                    newCandidatesSet = Candidates.DeserializeFromXML(candidateSequence);
                    newCandidatesSet.IsOneDimension = true;
                }
                else
                {
                    newCandidatesSet = Candidates.DeserializeFromOldFormat(candidateSequence);
                    newCandidatesSet.IsOneDimension = false;
                }

                newCandidates = newCandidatesSet;
                m_candidates = newCandidatesSet.candidateTerm.ToArray();
                cv.SetCandidatePage(newCandidatesSet);
                m_1DForm.SetCandidatePage(newCandidatesSet);

                // With no entries, the views still receive the empty set, but size, style and
                // position stay as they were.
                if (newCandidatesSet.index.Count == 0)
                    return;

                // This form's Height must match the 1D form before duckScreenBoundry, which
                // measures overflow with this form's Height.
                Width = m_1DForm.Width;
                Height = m_1DForm.Height;
                SetListView(m_formStyle);

                // because SetCandidates() will be called before SetLocation(), so just use old value
                Location =
                    duckScreenBoundry(m_originalCandiateLocation.X, m_originalCandiateLocation.Y);

                m_1DForm.Location =
                    duckScreenBoundry(m_originalCandiateLocation.X, m_originalCandiateLocation.Y);

                // trigger repaint
                m_1DForm.Invalidate();
            }));
        }

        /// <summary>
        /// 調整相對位置，此動作是為了讓Candidate和PreEdit彼此的相對位置是在若干坐標原
        /// 點的限制之下，並且是看得見的。
        /// </summary>
        /// <param name="rawX">X 座標</param>
        /// <param name="rawY">Y 座標</param>
        /// <param name="compHeight">組字框的高度</param>
        public void SetLocation(int rawX, int rawY, int compHeight)
        {
            SyncInvokeUIMethod("SetLocation", new MethodInvoker(() =>
            {
                // The height is enlarged first, because duckScreenBoundry uses it to move the form
                // above the composition area.
                compHeight = AdjustHeight(compHeight);

                SuspendLayout();

                // prevent candidate window shaking
                Point screenPosition = PreventShaking(new Point(rawX, rawY));
                rawX = screenPosition.X;
                rawY = screenPosition.Y;
                m_compHeight = compHeight;

                m_originalCandiateLocation.X = rawX;
                m_originalCandiateLocation.Y = rawY;
                // The 1D form gets the same clamped point, so both forms overlap exactly.
                Point location = duckScreenBoundry(m_originalCandiateLocation.X, m_originalCandiateLocation.Y);

                Location = location;
                m_1DForm.Location = location;

                ResumeLayout(false);
                PerformLayout();
            }));
        }

        // 調整組字框高度
        private static int AdjustHeight(int compHeight)
        {
            // Adds half the height, but never more than 15 pixels. With 20: 30 minus 20 is 10, so
            // the result is 30. With 40: 60 minus 40 is 20, which is over 15, so the result is 55.
            int fixedHeight = (int)(compHeight * 1.5);

            if (fixedHeight - compHeight > 15)
            {
                compHeight += 15;
            }
            else
            {
                compHeight = fixedHeight;
            }
            return compHeight;
        }

        /// <summary>
        /// A new Y that is less than 5 pixels from the stored one is replaced by the stored one.
        /// With 300 stored, 303 gives 300 and 305 gives 305. Because the kept value is what gets
        /// stored, a 1-pixel drift per call stays pinned until it adds up to 5.
        /// </summary>
        private Point PreventShaking(Point originalPosition)
        {
            Point screenPosition = new Point();
            screenPosition.X = originalPosition.X;

            // for fixing IE8 shaking
            if (Math.Abs(m_rawCandidateWindowY - originalPosition.Y) < 5)
            {
                screenPosition.Y = m_rawCandidateWindowY;
            }
            else
            {
                screenPosition.Y = originalPosition.Y;
            }

            m_rawCandidateWindowY = screenPosition.Y;

            return screenPosition;
        }

        public void setSymbolIndicator(string front, string rear)
        {
            // A null argument throws here. The arrays are only stored by this class.
            m_front = front.ToCharArray();
            m_rear = rear.ToCharArray();
        }

        public void SetTableType(int type)
        {
            m_tableType = type;
        }

        private void SetListView(int mode)
        {
            // ApplyXmlAppearanceSetting runs only while the form is hidden.
            if (!Visible) // if not visible, read again to do THE RIGHT THING
                ApplyXmlAppearanceSetting();

            switch (mode)
            {
                case 0:
                    // horizontal
                    parseCandidateSequence();
                    break;
                case 1:
                    // vertical
                    if (m_2DForm == null)
                    {
                        // Created lazily here, as in ShowSymbol, so whichever runs first builds
                        // the shared instance.
                        m_2DForm = new IMETableForm2D(this);
                    }

                    m_2DForm.SetCandidates(newCandidates);
                    m_2DForm.Show();
                    break;
            }
        }

        private Point duckScreenBoundry(int x, int y)
        {
            int newY = y;

            Screen currentScreen;

            // With one monitor the primary screen is used; otherwise the screen that contains the
            // point.
            if (Screen.AllScreens.Length == 1)
            {
                currentScreen = Screen.PrimaryScreen;
            }
            else
            {
                currentScreen = Screen.FromPoint(new Point(x, y));
            }

            // When the form would pass the working-area bottom, it is moved above the caret by its
            // own height plus the composition height. Bottom 1040, y 1000, Height 100, comp 30:
            // 1100 is past 1040, so y becomes 870.
            if (newY + Height > currentScreen.WorkingArea.Bottom)
            {
                newY = newY - Height - m_compHeight;
            }

            // If y is still past the bottom, the form goes to the top of the working area;
            // UtilFuncs.DuckScreenBoundry then makes the final adjustment.
            if (newY > currentScreen.WorkingArea.Bottom)
            {
                newY = currentScreen.WorkingArea.Top;
            }

            return UtilFuncs.DuckScreenBoundry(this, new Point(x, newY));
        }

        #region Appearance Setting Functions
        private void GetXmlAppearanceSetting()
        {
            // Reads the int imeTableSize from the AppearanceSetting section, or 1 when it is
            // absent.
            m_imeAppearanceSize = GoingKernel.Instance.Config.GetValue(
                "AppearanceSetting", //section
                "imeTableSize", //keyID
                1); //default

        }

        private void ApplyXmlAppearanceSetting()
        {
        }
        #endregion

        private void parseCandidateSequence()
        {
            m_currentPage = cv.candidates.currentPage;
            m_totalPage = cv.candidates.totalPages;
        }

        /// <summary>
        /// Only sets the flag; the real reload happens in the next ReloadCandidateConfig on any
        /// instance.
        /// </summary>
        public static void ReloadCandidateViewConfig()
        {
            lock (m_objReloadCandidateViewConfigLock)
            {
                m_isReloadCandidateViewConfig = true;
            }
        }
    }
}
