/*
 * Shows a borderless white form that wraps one CandidateView, hands it candidate pages and
 * highlight changes, and sizes itself to the view. Setting a page resizes the form at once,
 * changing the highlight triggers a repaint, and each paint either draws the view or shrinks the
 * form to nothing.
 */
#define _DEBUG_TR_

using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel
{
	public class IMEMapCodeForm : SolnoVel.GOWidgets.GOWForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// IMECandidateForm1D
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IMECandidateForm1D";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "IMECandidateForm1D";
			this.BackColor = Color.White;
			this.Paint += new PaintEventHandler(IMECandidateForm1D_Paint);
			this.ResumeLayout(false);
		} 
		#endregion

		/// <summary>
		/// Holds the candidate data and does all drawing and measuring; every public method here
		/// passes work to it.
		/// </summary>
		CandidateView cv = new CandidateView (CandidateViewConfig.MELDANO_Default_Config);
		
		public IMEMapCodeForm()
		{			
			InitializeComponent();
		}

		public void ReloadCandidateViewConfig()
		{
			if (cv != null) {
				cv.ResetCandidateViewDisplayFont ();
				cv.ResetCandidateDisplayVerticalMode();
				cv.SetCandidateDisplayColor(UtilFuncs.CandidateDisplayColor.Yello, true);
			}
		}

		private void IMECandidateForm1D_Paint(object sender, PaintEventArgs e)
		{
			// With no candidate rows the form is collapsed to zero size instead of drawn.
			if (cv.candidates.rows > 0) {
				cv.DrawImage(e.Graphics);
				Width = cv.Width;
				Height = cv.Height;
			}
			else {
				Width = 0;	// not to draw an empty rect.
				Height = 0;
			}
		}

		public void SetCandidatePage (Candidates candi)
		{
			cv.SetCandidatePage (candi);
			// The form is resized now, so its bounds match the new page before the next paint.
			Width = cv.Width;
			Height = cv.Height; 
		}

		public void DrawImage (System.Drawing.Graphics e)
		{
			cv.DrawImage (e);
		}

		public void Reset ()
		{
			cv.Reset ();
		}

		public void SetHighlightIndex (int idx)
		{
			cv.HighlightedIndex = idx;
			// Forces a Paint so the view redraws with the new highlight.
			Invalidate();
		}
		public Candidates CandidateInfo ()
		{
			return cv.candidates;
		}
	}
}
