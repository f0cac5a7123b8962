/*
 * Candidates2D holds one page of candidates as parallel lists of index labels, types and terms,
 * with paging counters that stay at -1 until they are set, and turns that page into text.
 */
using System;
using System.Collections.Generic;

namespace SolnoVel
{
    /// <summary>
    /// Holds the data for the 2D Candidate and input codes in candidate form
    /// </summary>
    public class Candidates2D
    {
        public bool isAlwaysHighlight = false;
        public List<String> index = new List<string>();
        public List<String> candidateType = new List<String>();
        public List<String> candidateTerm = new List<String>();
        public char[] front = {'0','0','0','0','0','0','0','0'};
        public char[] rear = { '0', '0', '0', '0', '0', '0', '0', '0' };
        public string[] header = { "garlatra", "", "1", "2", "3", "4", "5", "6", "7", "8", "" };
        public int currentIndex = -1;
        public int currentPage = -1;
        public int totalPages = -1;
        public int rows = -1;        
        public bool containsNoIndexRegion = false;

        public Candidates2D() { }

        public string toString()
        {
            // An empty page gives an empty string, without even the page counter.
            if (index.Count == 0)
            {
                return "";
            }
            string s = "";

            for (int j = 0; j < index.Count; j++)
            {
                // candidateTerm is read at each index position, so it must be at least as long as
                // index; index [1,2] with terms [a,b] on page 1 of 3 gives "1.a 2.b (1/3)".
                s = s + index[j] + "." + candidateTerm[j] + " ";
            }

            s = s + "(" + currentPage + "/" + totalPages + ")";
            return s;
        }

        public string toPageString()
        {
             return "(" + currentPage + "/" + totalPages + ")"; }
    }
}
