/*
 * Holds the geometry of a candidate list's layout: lists of rectangles for the index, candidate
 * and row regions, plus single column and frame rectangles.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SolnoVel {
    public class CandidatesLayout {
        /// <summary>
        /// Each list starts empty, not null.
        /// </summary>
        public List<Rectangle> IndexRegion = new List<Rectangle>();
        public List<Rectangle> CandidateRegion = new List<Rectangle>();
        public List<Rectangle> RowRegion = new List<Rectangle>();
        public Rectangle IndexColumn = new Rectangle();
        public Rectangle CandidateColumn = new Rectangle();
        public Rectangle FrameRegion = new Rectangle();
    }
}
