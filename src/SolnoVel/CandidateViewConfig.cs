/*
 * Holds the visual settings for a candidate window: padding, text flags, text and background
 * colors, fonts, brushes and pens. Callers can use the parameterless defaults, the preset from
 * MELDANO_Default_Config, or Readconfig, which fixes the composition mode, picks a font size
 * through SetDisplayFontSize and then applies a color scheme through SetCandidateDisplayColor.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SolnoVel
{
	public class CandidateViewConfig
    {
		/// <summary>
		/// Upper bound that SetDisplayFontSize applies to requested point sizes.
		/// </summary>
		private const int DEFAULTMAXFONTSIZE = 32;

		public int Padding = 3;
		public TextFormatFlags TextFormatFlags = TextFormatFlags.NoClipping | TextFormatFlags.NoPadding;
        public Color TextColor = Color.Black;
		public Color TextBgColor = Color.Transparent;
		public Color IndexBgColor = Color.Transparent;
        public Font TxtFont = new Font("PMingLiU", 12, GraphicsUnit.Point);
		/// <summary>
		/// Builds a new bold Font on every read from the private Microsoft JhengHei font, not from
		/// TxtFont, so SetDisplayFontSize does not affect it. Each read returns a separate
		/// disposable Font.
		/// </summary>
		public Font TxtHighLightFont {
			get {
				return new Font(_txtFont, FontStyle.Bold);
			}
		}
		
		private Font _txtFont = new Font("Microsoft JhengHei", 12, GraphicsUnit.Point);
		
		private Font _txtHighLightFont = new Font("Microsoft JhengHei", 12, FontStyle.Bold, GraphicsUnit.Point);

		public SolidBrush HighlightBrush = (SolidBrush)Brushes.LightGray;
		public SolidBrush IndexBrush = (SolidBrush)Brushes.Transparent;
		public SolidBrush CandidateBrush = (SolidBrush)Brushes.Transparent;
		
        /// <summary>
        /// Width 0 pens draw lines one pixel wide; only FrameRegionPen is given an explicit width
        /// of 1.
        /// </summary>
        public Pen FrameMainPen = new Pen(Color.Black, 0);
		public Pen FrameRowPen = new Pen(Color.Black, 0);
		public Pen FrameColumnPen = new Pen(Color.Black, 0);
        public Pen FrameRegionPen = new Pen(Color.Black, 1);
		
		//候選字畫面主色調
		private SolidBrush _sbBackColor = new SolidBrush(Color.FromArgb(25, 50, 112));
		/// <summary>
		/// Used by the Yello scheme, so each time that scheme is applied on this instance it reuses
		/// these two brush objects instead of making new ones.
		/// </summary>
		private SolidBrush _sbYelloBackColor = new SolidBrush(Color.FromArgb(255, 250, 240));
		private SolidBrush _sbSelectColor = new SolidBrush(Color.DarkOrange);
		
		public CandidateViewConfig()
		{
		}
		
        /// <summary>
        /// Sets only the vertical flag; every other setting keeps its field default.
        /// </summary>
        public CandidateViewConfig(bool isVerticalMode)
		{
            this._isCandidateVerticalMode = isVerticalMode;
		}

		private bool _isCandidateVerticalMode;

		/// <summary>
		/// Each read creates a new configuration with 11-point PMingLiU text, light gray frame
		/// pens, a lavender highlight and horizontal layout.
		/// </summary>
		public static CandidateViewConfig MELDANO_Default_Config
		{
			get
			{
                return new CandidateViewConfig()
				{
					Padding = 3,
					TextColor = Color.Black,
					TxtFont = new Font("PMingLiU", 11, GraphicsUnit.Point),
					HighlightBrush = (SolidBrush)Brushes.Lavender,
					IndexBrush = (SolidBrush)Brushes.Transparent,
					CandidateBrush = (SolidBrush)Brushes.Transparent,
					FrameMainPen = new Pen(Color.LightGray, 0),
					FrameRowPen = new Pen(Color.LightGray, 0),
					FrameColumnPen = new Pen(Color.LightGray, 0),
					FrameRegionPen = new Pen(Color.LightGray, 1),
                    _isCandidateVerticalMode = false
				};
			}
		}
		
		private IMECompMode m_compMode;

		public IMECompMode IMECompMode {
			get { return m_compMode; }
		}
		
        private int m_customCandiDisplayFontSize;

		public int CustomCandiDisplayFontSize {
			get { return m_customCandiDisplayFontSize; }
		}
		
		private UtilFuncs.CandidateDisplayColor m_CandidateDisplayColor;

		public UtilFuncs.CandidateDisplayColor CandidateDisplayColor {
			get { return m_CandidateDisplayColor; }
		}

		/// <summary>
		/// Records the scheme and overwrites the colors, brushes and pens. A value other than
		/// White, Blue or Yello only records the value and keeps the current settings. Each applied
		/// scheme creates new Pen objects.
		/// </summary>
		public void SetCandidateDisplayColor(UtilFuncs.CandidateDisplayColor cdcColor)
		{
			this.m_CandidateDisplayColor = cdcColor;

			switch (cdcColor) {
				case UtilFuncs.CandidateDisplayColor.White:
					this.TextColor = Color.Black;
					this.TextBgColor = Color.Transparent;
					this.IndexBgColor = Color.Transparent;
					this.HighlightBrush = (SolidBrush)Brushes.LightSteelBlue;
					this.IndexBrush = (SolidBrush)Brushes.Transparent;
					this.CandidateBrush = (SolidBrush)Brushes.Transparent;
					this.FrameMainPen = new Pen(Color.LightGray, 0);
					this.FrameRowPen = new Pen(Color.LightGray, 0);
					this.FrameColumnPen = new Pen(Color.LightGray, 0);
					this.FrameRegionPen = new Pen(Color.LightGray, 1);
					break;
					
				// Blue differs from White by gray cell brushes and darker gray pens.
				case UtilFuncs.CandidateDisplayColor.Blue:
					this.TextColor = Color.Black;
					this.TextBgColor = Color.Transparent;
					this.IndexBgColor = Color.Transparent;
					this.HighlightBrush = (SolidBrush)Brushes.LightSteelBlue;
					this.IndexBrush = (SolidBrush)Brushes.LightGray;
					this.CandidateBrush = (SolidBrush)Brushes.LightGray;
					this.FrameMainPen = new Pen(Color.Gray, 0);
					this.FrameRowPen = new Pen(Color.Gray, 0);
					this.FrameColumnPen = new Pen(Color.Gray, 0);
					this.FrameRegionPen = new Pen(Color.Gray, 1);
					
					break;
				case UtilFuncs.CandidateDisplayColor.Yello:
					this.TextColor = Color.Black;
					this.TextBgColor = Color.Transparent;
					this.IndexBgColor = Color.Transparent;
					
					this.HighlightBrush = _sbSelectColor;
					this.IndexBrush = _sbYelloBackColor;
					this.CandidateBrush = _sbYelloBackColor;
					this.FrameMainPen = new Pen(Color.Black, 0);
					this.FrameRowPen = new Pen(Color.Black, 0);
					this.FrameColumnPen = new Pen(Color.Black, 0);
					this.FrameRegionPen = new Pen(Color.Black, 1);
					break;
				default:
					break;
			}
		}

        public bool CandidateVerticalMode
        {
            get 
            {
                return _isCandidateVerticalMode; 
            }
        }

		public void SetDisplayFontSize(int fontSize)
		{
			// Sizes above 32 points are capped, so 40 gives 32 and 12 stays 12; the face is always
			// PMingLiU.
			TxtFont = new Font("PMingLiU", fontSize > DEFAULTMAXFONTSIZE ? DEFAULTMAXFONTSIZE : fontSize, GraphicsUnit.Point);
		}

		public void Readconfig(IConfig cfg)
		{
			// The mode is set to caret-going before anything else, so the mode checks further down
			// take the caret-going path: the font size becomes 11 and the White scheme is applied.
			this.m_compMode = IMECompMode.CaretGoingMode;
			this.m_customCandiDisplayFontSize = cfg.GetValue("GlobalSetting", "customCandiDisplayFontSize", 12);
            this._isCandidateVerticalMode = false;
			
			string iCandidateColor = cfg.GetValue("GlobalSetting", "CandidateColor", UtilFuncs.CandidateDisplayColor.White.ToString());

			if (m_compMode != IMECompMode.CaretGoingMode) {
				SetDisplayFontSize(m_customCandiDisplayFontSize);
			} else {
				SetDisplayFontSize(11);
			}

			UtilFuncs.CandidateDisplayColor tpCandidateColor;

			// Only the exact text of Blue selects Blue; any other stored value falls back to
			// White.
			if (iCandidateColor == UtilFuncs.CandidateDisplayColor.Blue.ToString()) {
				tpCandidateColor = UtilFuncs.CandidateDisplayColor.Blue;
			} else {
				tpCandidateColor = UtilFuncs.CandidateDisplayColor.White;
			}

			if (m_compMode == IMECompMode.CaretGoingMode) {
				SetCandidateDisplayColor(UtilFuncs.CandidateDisplayColor.White);
			} else {
				SetCandidateDisplayColor(tpCandidateColor);
			}
		}
	}
}
