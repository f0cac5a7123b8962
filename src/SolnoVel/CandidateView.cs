using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel
{
	/// <summary>
	/// Lays out and draws one page of candidates: a row of index and term for each candidate,
	/// one under another in vertical mode or side by side otherwise, then the page text.
	/// </summary>
	public class CandidateView
	{
		public int Width;
		public int Height;
		/// <summary>
		/// The row drawn highlighted; -1 for none.
		/// </summary>
		public int HighlightedIndex = -1;
		public Candidates candidates = new Candidates();
		public CandidatesLayout layout = new CandidatesLayout();

		private CandidateViewConfig cvc;
		private bool m_isVerticalMode;
		private Rectangle m_pageRegion = Rectangle.Empty;

		public CandidateView(CandidateViewConfig cvc)
		{
			this.cvc = cvc;
			m_isVerticalMode = cvc.CandidateVerticalMode;
			Reset();
		}

		public void Reset()
		{
			candidates = new Candidates();
			layout = new CandidatesLayout();
			m_pageRegion = Rectangle.Empty;
			HighlightedIndex = -1;
			Width = 0;
			Height = 0;
		}

		/// <summary>
		/// A page that is always highlighted starts on its current item, any other on no row.
		/// </summary>
		public void SetCandidatePage(Candidates m_candidates)
		{
			Reset();
			candidates = m_candidates;
			HighlightedIndex = candidates.isAlwaysHighlight ? candidates.currentIndex : -1;
			layout = MeasureLayout();
			Width = layout.FrameRegion.Width + 1;
			Height = layout.FrameRegion.Height + 1;
		}

		public void ResetCandidateViewDisplayFont()
		{
			cvc.Readconfig(GoingKernel.Instance.Config);
		}

		public void ResetCandidateDisplayVerticalMode()
		{
			m_isVerticalMode = cvc.CandidateVerticalMode;
		}

		/// <summary>
		/// The scheme is applied when it changes, or always when isForced is set.
		/// </summary>
		public void SetCandidateDisplayColor(UtilFuncs.CandidateDisplayColor color, bool isForced = false)
		{
			if (isForced || cvc.CandidateDisplayColor != color)
				cvc.SetCandidateDisplayColor(color);
		}

		private Size Measure(string text)
		{
			return TextRenderer.MeasureText(text, cvc.TxtFont);
		}

		/// <summary>
		/// Every cell gets the padding on each side. Vertical mode gives every row the widest
		/// index and term; horizontal mode sizes each term on its own.
		/// </summary>
		private CandidatesLayout MeasureLayout()
		{
			CandidatesLayout result = new CandidatesLayout();
			int count = candidates.candidateTerm.Count;
			if (count == 0)
				return result;

			int pad = 2 * cvc.Padding;
			Size indexSize = Size.Empty;
			Size termSize = Size.Empty;
			Size[] termSizes = new Size[count];
			for (int i = 0; i < count; i++)
			{
				if (candidates.containsIndexRegion && i < candidates.index.Count)
					indexSize = MaxSize(indexSize, Measure(candidates.index[i]));
				termSizes[i] = Measure(candidates.candidateTerm[i]);
				termSize = MaxSize(termSize, termSizes[i]);
			}
			int indexWidth = candidates.containsIndexRegion ? indexSize.Width + pad : 0;
			int rowHeight = Math.Max(indexSize.Height, termSize.Height) + pad;

			int x = 0, y = 0;
			for (int i = 0; i < count; i++)
			{
				int termWidth = (m_isVerticalMode ? termSize.Width : termSizes[i].Width) + pad;
				result.IndexRegion.Add(new Rectangle(x, y, indexWidth, rowHeight));
				result.CandidateRegion.Add(new Rectangle(x + indexWidth, y, termWidth, rowHeight));
				result.RowRegion.Add(new Rectangle(x, y, indexWidth + termWidth, rowHeight));
				if (m_isVerticalMode)
					y += rowHeight;
				else
					x += indexWidth + termWidth;
			}

			if (candidates.totalPages > 0)
			{
				Size pageSize = Measure(candidates.toPageString());
				m_pageRegion = m_isVerticalMode
					? new Rectangle(0, y, Math.Max(pageSize.Width + pad, indexWidth + termSize.Width + pad), rowHeight)
					: new Rectangle(x, 0, pageSize.Width + pad, rowHeight);
			}

			Rectangle frame = m_pageRegion;
			foreach (Rectangle row in result.RowRegion)
				frame = frame.IsEmpty ? row : Rectangle.Union(frame, row);
			if (m_isVerticalMode)
			{
				// Rows span the whole frame, so a wide page text does not leave them short.
				for (int i = 0; i < count; i++)
					result.RowRegion[i] = new Rectangle(0, result.RowRegion[i].Y, frame.Width, rowHeight);
			}
			result.IndexColumn = new Rectangle(0, 0, indexWidth, frame.Height);
			result.CandidateColumn = new Rectangle(indexWidth, 0, frame.Width - indexWidth, frame.Height);
			result.FrameRegion = frame;
			return result;
		}

		public void DrawImage(Graphics g)
		{
			if (layout.RowRegion.Count == 0)
				return;

			for (int i = 0; i < layout.RowRegion.Count; i++)
			{
				g.FillRectangle(cvc.IndexBrush, layout.IndexRegion[i]);
				g.FillRectangle(cvc.CandidateBrush, layout.CandidateRegion[i]);
			}
			if (HighlightedIndex > -1 && HighlightedIndex < layout.RowRegion.Count)
				g.FillRectangle(cvc.HighlightBrush, layout.RowRegion[HighlightedIndex]);

			for (int i = 0; i < layout.RowRegion.Count; i++)
			{
				g.DrawRectangle(cvc.FrameRowPen, layout.RowRegion[i]);
				if (candidates.containsIndexRegion)
				{
					g.DrawLine(cvc.FrameColumnPen, layout.CandidateRegion[i].Left, layout.CandidateRegion[i].Top,
						layout.CandidateRegion[i].Left, layout.CandidateRegion[i].Bottom);
					if (i < candidates.index.Count)
						DrawText(g, candidates.index[i], layout.IndexRegion[i]);
				}
				DrawText(g, candidates.candidateTerm[i], layout.CandidateRegion[i]);
			}
			if (!m_pageRegion.IsEmpty)
				DrawText(g, candidates.toPageString(), m_pageRegion);

			g.DrawRectangle(cvc.FrameRegionPen, layout.FrameRegion);
		}

		private void DrawText(Graphics g, string text, Rectangle region)
		{
			TextRenderer.DrawText(g, text, cvc.TxtFont, new Point(region.X + cvc.Padding, region.Y + cvc.Padding),
				cvc.TextColor, cvc.TextFormatFlags);
		}

		private static Size MaxSize(Size s1, Size s2)
		{
			return new Size(Math.Max(s1.Width, s2.Width), Math.Max(s1.Height, s2.Height));
		}
	}
}
