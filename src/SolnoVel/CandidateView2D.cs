/*
 * Lays out and paints a grid-shaped candidate window and maps mouse positions back to its cells.
 * SetCandidatePage2D takes a Candidates page and measures every header, type and term string with
 * the configured font. MeasureMaxSize builds an unpadded CandidatesLayout2D from those sizes,
 * AddPadding shifts and grows each rectangle, and the window size comes from the padded frame.
 * DrawImage2D paints that padded layout in this order: frame, cell backgrounds, highlights, then
 * text. OnMouseClick2D and OnMouseOver2D hit-test the same layout and raise CandidateSelected or
 * MouseOverCandidate with the region and index hit, so they need a page to have been set, since
 * layout is assigned only there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel {
	/// <summary>
	/// Each grid row holds a type cell, a page-back cell, eight candidate cells and a page-next
	/// cell, and one header row sits above all rows.
	/// </summary>
	public class CandidateView2D 
	{
        /// <summary>
        /// Header is the first member, so it is the value of any region field left unassigned.
        /// </summary>
        public enum CandidateView2DRegion
        {
            Header,
            CandidateType,
            PageBack,
            Candidate,
            PageNext
        }
        
        public delegate void OnSelectEventHandler2D(CandidateView2D sender, OnSelectEventArgs2D args);

		public event OnSelectEventHandler2D CandidateSelected;

        public delegate void OnMouseOverCandidateEventHandler2D(CandidateView2D sender, OnMouseOverEventArgs2D args);

        public event OnMouseOverCandidateEventHandler2D MouseOverCandidate;

        /// <summary>
        /// Window size in pixels, set by SetCandidatePage2D from the padded frame.
        /// </summary>
        public int Height;
        public int Width;
        public Size FrameSize;
		public int candidateRows;
        public int selectedIndex = -1;
        public int mouseOverIndex = -1;
        public int HighlightedIndex = -1;
        public bool enableMouseOverHighlight = true;
        public bool enableRowHighlight = true;
        /// <summary>
        /// The highlighted row is stored in the current Candidates object, not in this view, so
        /// replacing the page also replaces the highlighted row; reads give 0 when no page object
        /// is held.
        /// </summary>
        public int HighlightedRowIndex
        {
            get
            {
                if (candidates == null)
                    return 0;
                else
                    return candidates.CurrentCategoryIndex;
            }
            set
            {
                if (candidates != null)
                    candidates.CurrentCategoryIndex = value;
            }
        }
        public CandidateView2DRegion HighlightedRegion = CandidateView2DRegion.Candidate;

		/// <summary>
		/// Starts as an empty page and is replaced by SetCandidatePage2D.
		/// </summary>
		public Candidates candidates = new Candidates();
        /// <summary>
        /// Running maxima of the measured text sizes; Reset sets them back to zero, so a new page
        /// does not inherit cell sizes from the previous page.
        /// </summary>
        public Size intermediator_indexSize = new Size(0, 0);
        public Size intermediator_candidateTypeSize = new Size(0, 0);
		public Size intermediator_candidateSize = new Size(0, 0);
        public int intermediator_candidateHeight;

        private CandidateViewConfig2D cvc;
        /// <summary>
        /// Padded layout used for drawing and hit testing; it stays null until the first page is
        /// set.
        /// </summary>
        public CandidatesLayout2D layout;

        /// <summary>
        /// Reset runs here, so both highlight flags start disabled even though their field
        /// initializers enable them.
        /// </summary>
        public CandidateView2D(CandidateViewConfig2D cvc)
		{
            this.cvc = cvc;
            Reset();
		}

        /// <summary>
        /// Reset must come first so the size maxima start at zero, and the page must be assigned
        /// before MeasureMaxSize, which reads it.
        /// </summary>
        public void SetCandidatePage2D(Candidates m_candidates)
        {
            Reset();
            candidates = m_candidates;

            // candidateRows is zero after Reset, so this sets it to CategoryCount whenever that
            // count is positive.
            if (candidateRows < candidates.CategoryCount)
                candidateRows = candidates.CategoryCount;

            // indices, candidates are prepared, measure the frame needed to display them
            // and store the position for each region.
            layout = MeasureMaxSize();

            // Add padding to form the outter border
            layout = AddPadding(layout, cvc.padding);

            // Prepare the window size
            Width = layout.FrameRegion.Width + 1;
            // Both sizes are one pixel larger than the frame, because an outline drawn around a
            // rectangle also covers the pixel column and row at its right and bottom edges.
            Height = layout.FrameRegion.Height + 1;
        }

        /// <summary>
        /// Also turns off both highlights, so a new page starts unhighlighted until
        /// SetHightlightedCandidateRow2D turns the row highlight back on; HighlightedIndex and
        /// HighlightedRegion keep their values.
        /// </summary>
        public void Reset()
		{
			candidateRows = 0;
            intermediator_indexSize = new Size(0, 0);
			intermediator_candidateTypeSize = new Size(0, 0);
			intermediator_candidateSize = new Size(0, 0);
            //pagedown disable the row highlight.
            enableMouseOverHighlight = false;
            enableRowHighlight = false;
        }

        // Measure how big this candidate window will need to be, and save its size and position
        private CandidatesLayout2D MeasureMaxSize()
		{
			Font font = cvc.font;
            TextFormatFlags flags = cvc.textFormatFlag;
			Size proposedSize = new Size(20, 16);

            Size maxSize = new Size(0, 0);
			Size tempSize;
			CandidatesLayout2D layout = new CandidatesLayout2D();

			// Measure the size for candidateType.
			//Candidates.header is included with candidatesType ( ({ &)
			tempSize = TextRenderer.MeasureText(candidates.header[0], font, proposedSize, flags);

			// header[0] is sized together with the type strings because it sits above the type
			// column; this also requires the header to hold at least one entry.
			intermediator_candidateTypeSize = MaxSize2D(tempSize, intermediator_candidateTypeSize);

			// Measure the size for candidateType.
			//Candidates.header is included with candidatesType ( ({ &)
			for (int i = 0; i < candidates.candidateType.Count; i++)
			{
				tempSize = TextRenderer.MeasureText(candidates.candidateType[i], font, proposedSize, flags);

				intermediator_candidateTypeSize = MaxSize2D(tempSize, intermediator_candidateTypeSize);
			}

			// Measure the size for candidates
			for (int i = 0; i < candidates.candidateTerm.Count; i++)
			{

				// The widest and tallest term set one common cell size, so every candidate cell on
				// a page has the same size.
				tempSize = TextRenderer.MeasureText(candidates.candidateTerm[i], font, proposedSize, flags);

				intermediator_candidateSize = MaxSize2D(tempSize, intermediator_candidateSize);
			}

			// findout the max height in text width
			intermediator_candidateHeight = Math.Max(intermediator_candidateSize.Height, intermediator_candidateTypeSize.Height);

			// Result: Stored the content of candidates into 
			int index_x = 0;
			// Row 0 is the header row at y = 0.
			int index_y = 0;

			//layout.
			//spc->index pg pg cand cand cand cand cand cand cand cand spc
			// 0.
			layout.HeaderRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateTypeSize));
			// Header cells after the first start at the type column's right edge, above the
			// page-back column.
			index_x = intermediator_candidateTypeSize.Width; // Later different from candidate type region
            

			// A header of 3 strings gives two cells here, at x = typeWidth and x = typeWidth +
			// cellWidth.
			for (int i = 0; i < candidates.header.Length - 1; i++)
			{
				layout.HeaderRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateSize));
				index_x += intermediator_candidateSize.Width;
	            
			}


			// One row per candidate type, each one row height lower. With type width 40, cell size
			// 20 and row height 18, row 0 sits at y 18 with type at x 0, page-back at 40,
			// candidates from 60 to 200, page-next at 220 and a row width of 240.
			for (int rows = 0; rows < candidates.candidateType.Count; rows++)
			{

				// draw one row candidate region
				index_x = 0;
				index_y += intermediator_candidateHeight;

				layout.CandidateTypeRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateTypeSize));
				index_x += intermediator_candidateTypeSize.Width;
	           
				layout.PageBackRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateSize));
	        

				//for 8 candidates.
				for (int i = 0; i < 8; i++)
				{
					// Advancing before adding puts candidate column j at typeWidth + (j + 1) *
					// cellWidth, one cell to the right of page-back.
					index_x += intermediator_candidateSize.Width;
		            
					layout.CandidateRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateSize));
		            
					// Eight cells are created per row whether or not terms exist; the parallel
					// lists let cell i be read back as row i / 8 and column i % 8.
					layout.CandidateRegionToColumn.Add(i);
					layout.CandidateRegionToRow.Add(rows);
				}

				index_x += intermediator_candidateSize.Width;
				layout.PageNextRegion.Add(new Rectangle(new Point(index_x, index_y), intermediator_candidateSize));

				index_x += intermediator_candidateSize.Width;
				// The row spans from x 0 to the right edge of page-next, at the shared row height.
				layout.RowRegion.Add(new Rectangle(new Point(0, index_y), new Size(index_x, intermediator_candidateHeight)));
			}     

			// Determine the region size
			layout.FrameRegion.Height = intermediator_candidateHeight * (layout.RowRegion.Count + 1);

			// The frame height set above does not carry over, because AddPadding builds a fresh
			// layout and computes its own frame.
			return layout;
		}

        // Add padding to create the outter border of candidate window
        private CandidatesLayout2D AddPadding(CandidatesLayout2D layout, int padding)
        {
            Rectangle rect;
            CandidatesLayout2D result = new CandidatesLayout2D();

            // With padding p every cell grows by 2p in each direction; header cell 0 keeps its
            // position because no padded cell lies above it or to its left.
            rect = layout.HeaderRegion[0];

            rect.Width += 2 * cvc.padding;
            rect.Height += 2 * cvc.padding;

            result.HeaderRegion.Add(rect);
            
            //Candidates.header.Length included 
			for (int i = 1; i < candidates.header.Length; i++)
			{
				rect = layout.HeaderRegion[i];

	            rect.Width += 2 * cvc.padding;
	            rect.Height += 2 * cvc.padding;
	            // Each padded cell to the left adds 2p, so header cell i moves right by 2p * i.
	            // With p = 3, header cell 1 moves 6 px and lines up with the padded page-back
	            // cell.
	            rect.X += 2 * cvc.padding * i; //bugfix shifting

	            result.HeaderRegion.Add(rect);
			}
            	
			// The unpadded per-row lists have exactly one entry per type. The row rectangle built
			// at the end of each pass spans from the padded type cell to the right edge of the
			// padded page-next cell.
			for (int i = 0; i < candidates.candidateType.Count; i++)
			{

				//CandidateType
				rect = layout.CandidateTypeRegion[i];

	            rect.Width += 2 * cvc.padding;
	            rect.Height += 2 * cvc.padding;
	            // Row r moves down by 2p for the header and for each padded row above it, giving
	            // 2p * (r + 1).
	            rect.Y += 2 * cvc.padding * (i+1);

	            result.CandidateTypeRegion.Add(rect);

	            //page back
	            rect = layout.PageBackRegion[i];

	            rect.Width += 2 * cvc.padding;
	            rect.Height += 2 * cvc.padding;
	            // Page-back has only the padded type cell to its left, so it shifts by a single
	            // 2p.
	            rect.X += 2 * cvc.padding;
	            rect.Y += 2 * cvc.padding * (i + 1);

	            result.PageBackRegion.Add(rect);

	            //page next.
	            rect = layout.PageNextRegion[i];
	            rect.Width += 2 * cvc.padding;
	            rect.Height += 2 * cvc.padding;
	            // Page-next sits right of ten padded cells (type, page-back and eight candidates),
	            // hence 2p * 10. With type width 40, cell width 20 and p = 3 it moves from x 220
	            // to 280, and the row becomes 306 wide.
	            rect.X += 2 * cvc.padding * 10;
	            rect.Y += 2 * cvc.padding * (i + 1);

	            result.PageNextRegion.Add(rect);

	            //RowRegion
	            result.RowRegion.Add(new Rectangle(new Point(result.CandidateTypeRegion[i].X, result.CandidateTypeRegion[i].Y),
                        new Size(rect.X + rect.Width, rect.Height)));
			}


			// Padded candidate cells are created only for existing terms, so empty slots get no
			// rectangle and cannot be drawn, highlighted or hit. The term count must not exceed
			// eight per type row, because the unpadded list holds exactly eight cells per row.
			for (int i = 0; i < candidates.candidateTerm.Count; i++)
			{
            
	            // candidate
	            rect = layout.CandidateRegion[i];
	            rect.Width += 2 * cvc.padding;
	            rect.Height += 2 * cvc.padding;
	            // Column c is shifted 2p for the type and page-back cells plus 2p for each column
	            // before it, giving 2p * (c + 2). With p = 3, term 9 is row 1, column 1, and moves
	            // right 18 and down 12.
	            rect.X += 2 * cvc.padding * (i % 8 + 2);
	            rect.Y += 2 * cvc.padding * (i / 8 + 1);

	            result.CandidateRegion.Add(rect);
	            // These stay parallel to CandidateRegion for the padded cells.
	            result.CandidateRegionToColumn.Add(i % 8);
	            result.CandidateRegionToRow.Add(i / 8);
			}

            // The frame width is taken from row 0, which spans from the type cell to the right
            // edge of the next button. A page with no rows keeps an empty frame.
            if (result.RowRegion.Count > 0)
            {
                result.FrameRegion.Width = result.RowRegion[0].Width;
                // The frame height is one padded row height times the candidate rows plus one, to
                // include the header row. This assumes every row is as tall as row 0.
                result.FrameRegion.Height = result.RowRegion[0].Height * (result.RowRegion.Count + 1);
            }

            return result;
        }

        // Draw the image with given the display position
        public void DrawImage2D(Graphics g)
        {
            // Nothing is drawn for a page with no categories.
            if(candidates.CategoryCount <= 0) return;

            // Order matters: the frame and cell backgrounds go first, highlight fills go on top of
            // them, and text goes last so it stays readable over the highlights.
            DrawFrame2D(g, layout.FrameRegion);
            DrawCandidateFrame2D(g, layout, candidates.CategoryCount);

            DrawCandidateText2D(g, layout, candidates);
        }

        private void DrawFrame2D(Graphics g, Rectangle frameRegion)
        {
            g.DrawRectangle(cvc.FrameMain, frameRegion);
        }

        /// <summary>
        /// The rows argument is not read; the row count comes from the layout lists.
        /// </summary>
        private void DrawCandidateFrame2D(Graphics g, CandidatesLayout2D layout, int rows)
        {
            //Region for index
            //region for header (must)
            //region for back button
            //rexion for candidate
            //region for next button
            List<Rectangle> indexRegions = layout.IndexRegion;

            //region for header (optional)
            //region for back page (optional)
            List<Rectangle> headerRegions = layout.HeaderRegion;
            
            List<Rectangle> headerCandidateRegions = layout.CandidateTypeRegion;

            //region for candidates (must: 8)
            List<Rectangle> candidateRegions = layout.CandidateRegion;


            //Draw gCandidate backgrouds.
            //Header Region
            for (int i = 0; i < headerRegions.Count; i++)
            {
                // Each cell is outlined and then filled with the candidate brush.
                g.DrawRectangle(cvc.FrameRegion, headerRegions[i]);
                g.FillRectangle(cvc.FillCandidateBrush, headerRegions[i]);
            }
            //Candidates Region
            for (int i = 0; i < headerCandidateRegions.Count; i++)
            {
                g.DrawRectangle(cvc.FrameRegion, headerCandidateRegions[i]);
                g.FillRectangle(cvc.FillCandidateBrush, headerCandidateRegions[i]);

                g.DrawRectangle(cvc.FrameRegion, layout.PageBackRegion[i]);
                g.FillRectangle(cvc.FillCandidateBrush, layout.PageBackRegion[i]);

                g.DrawRectangle(cvc.FrameRegion, layout.PageNextRegion[i]);
                g.FillRectangle(cvc.FillCandidateBrush, layout.PageNextRegion[i]);

                // The row is outlined with the row pen but not filled, so the cell fills inside it
                // stay visible.
                g.DrawRectangle(cvc.FrameRow, layout.RowRegion[i]);

                
            }

            for (int i = 0; i < candidateRegions.Count; i++)
            {
                g.DrawRectangle(cvc.FrameRegion, candidateRegions[i]);
                g.FillRectangle(cvc.FillCandidateBrush, candidateRegions[i]);
            }

            // Draw Highlighted Rectangle
            if (HighlightedRowIndex > -1 && (enableRowHighlight || candidates.isAlwaysHighlight))
            {
                // The row highlight is drawn before the cell highlight, so a highlighted cell
                // shows on top of its row.
                if (HighlightedRowIndex < layout.RowRegion.Count)
                {
                    g.FillRectangle(cvc.FillRowHighlight, layout.RowRegion[HighlightedRowIndex]);
                }
            }

            // The cell highlight needs the mouse-over flag or a page set to always highlight.
            // HighlightedIndex is a candidate index for Candidate and a row index for PageBack and
            // PageNext, matching the indices the mouse handlers raise.
            if (HighlightedIndex > -1 && (enableMouseOverHighlight || candidates.isAlwaysHighlight))
            {
                if (HighlightedIndex < candidateRegions.Count)
                {
                	// Header and CandidateType regions fall through to default and get no
                	// highlight.
                	switch (HighlightedRegion)
                    {
						case CandidateView2DRegion.Candidate:
				            g.FillRectangle(cvc.FillMouseOverHighlight, candidateRegions[HighlightedIndex]);
							break;
						case CandidateView2DRegion.PageBack:
			            g.FillRectangle(cvc.FillMouseOverHighlight, layout.PageBackRegion[HighlightedIndex]);
							break;
						case CandidateView2DRegion.PageNext:
			            g.FillRectangle(cvc.FillMouseOverHighlight, layout.PageNextRegion[HighlightedIndex]);
							break;
						default:
							break;
                	}
                }
            }

        }

        private void DrawCandidateText2D(Graphics g, CandidatesLayout2D layout, Candidates candidates)
        {
            Font font = cvc.font;
            Color color = cvc.textColor;
            TextFormatFlags flags = cvc.textFormatFlag;
            int toPad = cvc.padding;

	        //[index code]
	        List<Rectangle> indexRegion = layout.IndexRegion;

	        //[command]
	        List<Rectangle> candidateRegion = layout.CandidateRegion;

	        //[header region]
	        //[back page]
	        List<Rectangle> candidateTypeRegion = layout.CandidateTypeRegion;

            //Header Draw
            for (int i = 0; i < candidates.header.Length; i++)
            {
                // Text is drawn at each cell's top-left corner; header string i uses header cell
                // i, so both must have the same length.
                TextRenderer.DrawText(g, candidates.header[i], font, new Point(layout.HeaderRegion[i].X, layout.HeaderRegion[i].Y), color);
            }
            //Candidates Draw
            for (int i = 0; i < candidates.candidateType.Count; i++)
            {
                TextRenderer.DrawText(g, candidates.candidateType[i], font, new Point(candidateTypeRegion[i].X, candidateTypeRegion[i].Y), color);

                // An arrow appears only where the row's front or rear value prints as "1"; any
                // other value draws an empty string and leaves the cell blank.
                TextRenderer.DrawText(g, candidates.front[i].ToString().Equals("1") ? "<<" : "", font, new Point(layout.PageBackRegion[i].X, layout.PageBackRegion[i].Y), color);
                TextRenderer.DrawText(g, candidates.rear[i].ToString().Equals("1") ? ">>" : "", font, new Point(layout.PageNextRegion[i].X, layout.PageNextRegion[i].Y), color);
            }

            for (int i = 0; i < candidates.candidateTerm.Count; i++)
            {
                // Terms are paired by index with the padded candidate cells.
                TextRenderer.DrawText(g, candidates.candidateTerm[i], font, new Point(candidateRegion[i].X, candidateRegion[i].Y), color);
            }

            

        }

        

        public void OnMouseClick2D(int x, int y)
        {
            // A click that hits no cell leaves selectedIndex at -1 and raises no event.
            selectedIndex = -1;
            Point pt = new Point(x, y);
            // Candidate cells are tested before the page buttons, and the first containing
            // rectangle wins. Rectangle.Contains excludes the right and bottom edges, so a point
            // on a shared border belongs to the cell to the right or below.
            for (int i = 0; i < layout.CandidateRegion.Count; i++)
            {
                if (layout.CandidateRegion[i].Contains(pt))
                {
                    selectedIndex = i;
                    if (CandidateSelected != null)
                        CandidateSelected(this, new OnSelectEventArgs2D(selectedIndex, CandidateView2DRegion.Candidate));

                    return;
                }
            }

            for (int i = 0; i < layout.PageBackRegion.Count; i++)
            {
                if (layout.PageBackRegion[i].Contains(pt))
                {
                    // For page buttons the raised index is the row, not a candidate index.
                    selectedIndex = i;
                    if (CandidateSelected != null)
                        CandidateSelected(this, new OnSelectEventArgs2D(selectedIndex, CandidateView2DRegion.PageBack));

                    return;
                }
            }
            for (int i = 0; i < layout.PageNextRegion.Count; i++)
            {
                if (layout.PageNextRegion[i].Contains(pt))
                {
                    selectedIndex = i;
                    if (CandidateSelected != null)
                        CandidateSelected(this, new OnSelectEventArgs2D(selectedIndex, CandidateView2DRegion.PageNext));
                    return;
                }
            }
        }
        public void OnMouseOver2D(int x, int y)
        {
            // Same search order and index meaning as OnMouseClick2D, but this only updates
            // mouseOverIndex and raises MouseOverCandidate; HighlightedIndex is not changed here.
            mouseOverIndex = -1;
            Point pt = new Point(x, y);
            for (int i = 0; i < layout.CandidateRegion.Count; i++)
            {
                if (layout.CandidateRegion[i].Contains(pt))
                {
                    mouseOverIndex = i;
                    if (MouseOverCandidate != null)
                        MouseOverCandidate(this, new OnMouseOverEventArgs2D(mouseOverIndex, CandidateView2DRegion.Candidate));
                    return;
                }
            }

            for (int i = 0; i < layout.PageBackRegion.Count; i++)
            {
                if (layout.PageBackRegion[i].Contains(pt))
                {
                    mouseOverIndex = i;
                    if (MouseOverCandidate != null)
                        MouseOverCandidate(this, new OnMouseOverEventArgs2D(mouseOverIndex, CandidateView2DRegion.PageBack));
                    return;
                }
            }
            for (int i = 0; i < layout.PageNextRegion.Count; i++)
            {
                if (layout.PageNextRegion[i].Contains(pt))
                {
                    mouseOverIndex = i;
                    if (MouseOverCandidate != null)
                        MouseOverCandidate(this, new OnMouseOverEventArgs2D(mouseOverIndex, CandidateView2DRegion.PageNext));
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike the row setter, this leaves enableMouseOverHighlight unchanged, so after Reset
        /// the cell highlight stays hidden unless that flag is set again or the page always
        /// highlights.
        /// </summary>
        public void SetHightightedMouseOverCandidate2D(int index, CandidateView2DRegion region)
        {
            HighlightedIndex = index;
            HighlightedRegion = region;
        }

        public void SetHightlightedCandidateRow2D(int rowIndex)
        {
            // Turns row highlighting back on, because Reset turns it off for every new page.
            HighlightedRowIndex = rowIndex;
            enableRowHighlight = true;
        }

        #region Helper calclations

        /// <summary>
        /// Component-wise maximum used to grow the running cell sizes: (30, 16) and (20, 18) give
        /// (30, 18).
        /// </summary>
        public static Size MaxSize2D(Size s1, Size s2)
        {
            Size result = new Size();
            result.Width = Math.Max(s1.Width, s2.Width);
            result.Height = Math.Max(s1.Height, s2.Height);
            return result;
        }
        #endregion
    }

	public class OnSelectEventArgs2D : EventArgs {
        public int selectedIndex;
        public CandidateView2D.CandidateView2DRegion selectedRegion;

		/// <summary>
		/// Without a region argument the region field keeps the enum default, Header.
		/// </summary>
		public OnSelectEventArgs2D(int selectedIndex) {
			this.selectedIndex = selectedIndex;
		}
		public OnSelectEventArgs2D(int selectedIndex, CandidateView2D.CandidateView2DRegion selectedRegion) {
			this.selectedIndex = selectedIndex;
            this.selectedRegion = selectedRegion;
		}
	}
	
    public class OnMouseOverEventArgs2D : EventArgs {
        public int mouseOverIndex;
        public CandidateView2D.CandidateView2DRegion mouseOverRegion;

		/// <summary>
		/// Without a region argument the region field keeps the enum default, Header.
		/// </summary>
		public OnMouseOverEventArgs2D(int mouseOverIndex) {
			this.mouseOverIndex = mouseOverIndex;
		}
		public OnMouseOverEventArgs2D(int mouseOverIndex, CandidateView2D.CandidateView2DRegion mouseOverRegion) {
			this.mouseOverIndex = mouseOverIndex;
			this.mouseOverRegion = mouseOverRegion;
		}
	}
    
    /// <summary>
    /// Rectangles for one page, all relative to the window's top-left corner. The type, page-back,
    /// page-next and row lists hold one entry per candidate type, and CandidateRegion holds one
    /// entry per candidate cell.
    /// </summary>
    public class CandidatesLayout2D {
        
        //UIPhase1~4 uses
        public List<Rectangle> IndexRegion = new List<Rectangle>();
		public Rectangle IndexColumn = new Rectangle();


		//UIPhase 1~4, Candidates
        public List<Rectangle> CandidateRegion = new List<Rectangle>();
        public Rectangle CandidateColumn = new Rectangle();



        //Outter region for mouseover to change the background
        public List<int> CandidateRegionToRow = new List<int>();
        /// <summary>
        /// Parallel to CandidateRegion: entry i gives the column, and the list above gives the row,
        /// of candidate cell i.
        /// </summary>
        public List<int> CandidateRegionToColumn = new List<int>();
        public List<Rectangle> RowRegion = new List<Rectangle>();

        //UIPhase 5 uses
        public Rectangle FrameRegion = new Rectangle();
        //HeaderRegion.
        public List<Rectangle> HeaderRegion = new List<Rectangle>();

        //Row Header
		public List<Rectangle> CandidateTypeRegion = new List<Rectangle>();
		public List<Rectangle> PageBackRegion = new List<Rectangle>();

		public List<Rectangle> PageNextRegion = new List<Rectangle>();

	}
}
