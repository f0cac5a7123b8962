/*
 * Holds lists of candidate terms with paging, key labels and display flags, and rebuilds them from
 * two text encodings. Candidates is filled either from an XML document, where each optional
 * element is read in its own guarded step and a Keys string labels the terms, or from an older
 * single line of "key.term" tokens ending in "(page/total)". Both parsers fill the flat index and
 * candidateTerm lists and set rows to one more than the term count. CandidateTerm and Category
 * give a structured form, and toString reads from Categories rather than from the flat lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using GOING;

namespace SolnoVel
{
    public class CandidateTerm
    {
        public string RawCandidate = "";
        public CandidateSource CandidateSource = CandidateSource.CS_UNKNOWN;
        public List<int> HighlightPoints = new List<int>();
        public List<int> CandidateCharPositionX = new List<int>();

        /// <summary>
        /// ContentCandidate starts as an empty string rather than null, and RawCandidate keeps the
        /// term as given.
        /// </summary>
        public CandidateTerm(string term)
        {
            this.RawCandidate = term;
            this.ContentCandidate = string.Empty;
        }
        public string ContentCandidate { get; set; }

        /// <summary>
        /// Copies RawCandidate values in array order. A null array, or a null element, throws.
        /// </summary>
        public static string[] FromCandidateTermArrayToStringArray(CandidateTerm[] candidates)
        {
            List<string> l = new List<string>();
            foreach (CandidateTerm ct in candidates)
            {
                l.Add(ct.RawCandidate);
            }
            return l.ToArray();
        }

        /// <summary>
        /// Limit used by ShortCandidate, measured with the UCS4 helpers rather than string.Length.
        /// Being protected and per instance, a subclass can change it.
        /// </summary>
        protected int MAX_LINE_LENGTH = 36;
        public string ShortCandidate
        {
            get
            {
                // Newlines are removed first so the text fits on one line. Text shorter than 36
                // units is returned as it is. Anything 36 or longer keeps its first 36 units plus
                // "...", so a 40-unit term becomes 39 units.
                string content = RawCandidate.Replace(Environment.NewLine, "");
                if (StringLibrary.UCS4_GetLength(content) < MAX_LINE_LENGTH)
                    return content;
                else
                    return StringLibrary.UCS4_Substring(content, 0, MAX_LINE_LENGTH) + "...";
            }
        }

        public int LengthInShortCandidate
        {
            get
            {
                // Counts the appended "..." too, so with the default limit it is at most 39.
                return StringLibrary.UCS4_GetLength(ShortCandidate);
            }
        }

        /// <summary>
        /// Offsets are positions in ShortCandidate, not in RawCandidate, because newlines are
        /// removed and the text may be cut.
        /// </summary>
        public string SubstringByShortCandidate(int startingShortCandidate, int lengthInShortCandidate)
        {
            return StringLibrary.UCS4_Substring(ShortCandidate, startingShortCandidate, lengthInShortCandidate);
        }
    }
    public class Category
    {
        public string Name = "";
        public List<CandidateTerm> Candidates = new List<CandidateTerm>();
    }
    public class Candidates
    {
        public int currentIndex = 0;
        public List<string> index = new List<string>();
        public List<string> candidateTerm = new List<string>();
        public List<string> candidateOrgTerm = new List<string>();
        public bool isAlwaysHighlight = false;
        public bool IsVertical = false;
        public List<Category> Categories = new List<Category>();
        /// <summary>
        /// currentPage, totalPages and rows stay -1 until a parser sets them.
        /// </summary>
        public int currentPage = -1;
        public int totalPages = -1;
        public int rows = -1;
        public string Title = "";

        public bool containsIndexRegion = true;
        public bool IsOneDimension = true;

        /// <summary>
        /// front and rear default to eight '0' characters. The XML parser replaces them with the
        /// characters of its indicator elements, whatever their length.
        /// </summary>
        public char[] front = { '0', '0', '0', '0', '0', '0', '0', '0' };
        public char[] rear = { '0', '0', '0', '0', '0', '0', '0', '0' };
        public string[] header = new string[] { "追音四", "", "1", "2", "3", "4", "5", "6", "7", "8", "" };
        public int CurrentCategoryIndex;
        public string DataSourceName = "";
        public List<string> candidateType = new List<string>();
        /// <summary>
        /// Counts only the category names gathered when XML is parsed with isEmbedingCategoryNames
        /// false; Categories is not counted.
        /// </summary>
        public int CategoryCount
        {
            get
            {
                return candidateType.Count;
            }
        }

        public Candidates()
        {
        }
        
        public Candidates(string oldFormatCandidates)
        {
            _DeserializeFromOldFormat(oldFormatCandidates, this);
        }

        /// <summary>
        /// Pairs index[i] with the short text of the i-th term in the first Category, stopping at
        /// the shorter of the two lists, then appends the page info. For example, keys 1 and 2,
        /// terms a and b, on page 1 of 3, give "1.a 2.b (1/3)". An empty index or no Categories
        /// gives an empty string.
        /// </summary>
        public string toString()
        {
            if (index.Count == 0 || Categories.Count < 1)
                return "";

            string rawString = "";
            for (int i = 0; i < index.Count && i < Categories[0].Candidates.Count; i++)
                rawString += index[i] + "." + Categories[0].Candidates[i].ShortCandidate + " ";
            rawString += "(" + currentPage + "/" + totalPages + ")";
            return rawString;
        }

        public string toPageString()
        {
            return "(" + currentPage + "/" + totalPages + ")";
        }

        public static Candidates DeserializeFromXML(string xmlCandidates)
        {
            return DeserializeFromXML(xmlCandidates, true);
        }

        /// <summary>
        /// Removes control characters, including tab, CR and LF, before the text reaches LoadXml;
        /// newlines inside element text are lost as well. Null or empty input gives an empty
        /// string.
        /// </summary>
        public static string RemoveControlCharacters(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            
            for (int i = 0; i < input.Length; ++i)
            {
                char ch = input[i];
                if (char.IsControl(ch) && !char.IsSeparator(ch))
                    continue;
                sb.Append(ch);
            }
            
            return sb.ToString();
        }

        public static Candidates DeserializeFromXML(string xmlCandidates, bool isEmbedingCategoryNames)
        {
            Candidates candidates = new Candidates();
            // Parsing never throws to the caller: any failure ends this try, and whatever was set
            // so far is returned after post-processing.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(RemoveControlCharacters(xmlCandidates));
                // Each optional element has its own try. A missing element (Item(0) is null) or
                // unparsable text leaves that field at its default, and the later fields are still
                // read.
                try
                {
                    candidates.currentPage = int.Parse(xml.GetElementsByTagName("PageNumber").Item(0).InnerText);
                }
                catch { }
                try
                {
                    candidates.totalPages = int.Parse(xml.GetElementsByTagName("PageCount").Item(0).InnerText);
                }
                catch { }
                try
                {
                    candidates.isAlwaysHighlight = bool.Parse(xml.GetElementsByTagName("IsAlwaysHighlight").Item(0).InnerText);
                }
                catch { }
                try
                {
                    candidates.containsIndexRegion = bool.Parse(xml.GetElementsByTagName("ContainsIndexRegion").Item(0).InnerText);
                }
                catch { }
                try
                {
                    if (xml.GetElementsByTagName("CurrentCategoryIndex") != null
                        && xml.GetElementsByTagName("CurrentCategoryIndex").Count > 0)
                    {
                        candidates.CurrentCategoryIndex = int.Parse(xml.GetElementsByTagName("CurrentCategoryIndex").Item(0).InnerText);
                    }
                }
                catch { }

                try
                {
                    if (xml.GetElementsByTagName("FrontIndicators") != null
                        && xml.GetElementsByTagName("FrontIndicators").Count > 0)
                    {
                        candidates.front = xml.GetElementsByTagName("FrontIndicators").Item(0).InnerText.ToCharArray();
                    }
                }
                catch { }

                try
                {
                    if (xml.GetElementsByTagName("RearIndicators") != null
                        && xml.GetElementsByTagName("RearIndicators").Count > 0)
                    {
                        candidates.rear = xml.GetElementsByTagName("RearIndicators").Item(0).InnerText.ToCharArray();
                    }
                }
                catch
                { }
                try
                {
                    if (xml.GetElementsByTagName("Title") != null
                        && xml.GetElementsByTagName("Title").Count > 0)
                    {
                        candidates.Title = xml.GetElementsByTagName("Title").Item(0).InnerText;
                    }
                }
                catch
                { }


                try
                {
                    if (xml.GetElementsByTagName("Source") != null
                        && xml.GetElementsByTagName("Source").Count > 0)
                    {
                        candidates.DataSourceName = xml.GetElementsByTagName("Source").Item(0).InnerText;
                    }
                }
                catch
                { }

                try
                {
                    candidates.IsVertical = bool.Parse(xml.GetElementsByTagName("IsVertical").Item(0).InnerText);
                }
                catch { }
                // This step has no guard of its own. If neither CurrentItemIndex nor
                // CurrentCategoryIndex exists, the throw skips categories and keys, leaving no
                // terms and no keys.
                XmlNodeList nodes = xml.GetElementsByTagName("CurrentItemIndex");
                if (nodes.Count > 0)
                    candidates.currentIndex = int.Parse(nodes.Item(0).InnerText);
                else
                    candidates.currentIndex = int.Parse(xml.GetElementsByTagName("CurrentCategoryIndex").Item(0).InnerText);

                foreach (XmlNode category in xml.GetElementsByTagName("Category"))
                {
                    // With isEmbedingCategoryNames true, a category's name is added to
                    // candidateTerm ahead of its terms, so names take key slots: a category "X"
                    // with terms a and b gives the terms X, a, b. With false, names go to
                    // candidateType instead, an unnamed category adds "", and only terms reach
                    // candidateTerm.
                    if (isEmbedingCategoryNames)
                    {
                        XmlAttribute categoryName = category.Attributes["name"];
                        if (categoryName != null)
                            candidates.candidateTerm.Add(categoryName.InnerText);
                    }
                    else
                    {
                        XmlAttribute categoryName = category.Attributes["name"];
                        string categoryNameString =(categoryName == null)? "": categoryName.InnerText;
                        candidates.candidateType.Add(categoryNameString);
                    }

                    foreach (XmlNode term in category.ChildNodes)
                        candidates.candidateTerm.Add(term.InnerText);
                }

                // One key character labels each term, up to the shorter of the two lengths, so
                // keys "123" with five terms label only the first three. A missing Keys element
                // throws and leaves index empty.
                string index = xml.GetElementsByTagName("Keys").Item(0).InnerText;
                for (int i = 0; i < candidates.candidateTerm.Count && i < index.Length; i++)
                    candidates.index.Add(index[i].ToString());
            }
            catch (System.Exception)
            {
            }

            PostProcessingOfXMLDeserialization(candidates);
            return candidates;
        }

        static void PostProcessingOfXMLDeserialization(Candidates c)
        {
            // rows is the term count plus one, so 4 terms give 5; the old-format parser uses the
            // same rule.
            c.rows = c.candidateTerm.Count + 1;
            // Without an index region or keys, terms are labelled 1 to 9 and then 0. Ten
            // characters cover at most ten terms; later terms get no label.
            if (!c.containsIndexRegion && c.index.Count == 0)
            {
                string indices = "1234567890";
                for (int i = 0; i < c.candidateTerm.Count && i < indices.Length; i++)
                {
                    c.index.Add(indices[i].ToString());
                }
            }
         }

        /// <summary>
        /// Matches "(current/total)" only at the very end of the text, so "1.a 2.b (2/5)" gives 2
        /// and 5.
        /// </summary>
        static Regex g_regexPageInfo = new Regex(@"\((?<currentPage>\d+)/(?<totalPages>\d+)\)$",
                                           RegexOptions.Compiled | RegexOptions.CultureInvariant);
        static void _DeserializeFromOldFormat(string oldFormatCandidates, Candidates c) {
            // Input must not be null, since Trim is called on it; blank input leaves the object as
            // constructed.
            if (oldFormatCandidates.Trim() == "")
                return;
            Match m = g_regexPageInfo.Match(oldFormatCandidates);
            if (m.Success) {
                string currentPage = m.Groups["currentPage"].Value;
                string totalPages = m.Groups["totalPages"].Value;
                // Cuts the page info off so it is not split into a candidate. A digit run too
                // large for int makes int.Parse throw.
                oldFormatCandidates = oldFormatCandidates.Substring(0,
                    oldFormatCandidates.Length - m.Length);
                c.currentPage = int.Parse(currentPage);
                c.totalPages = int.Parse(totalPages);
            }
            // Any "0." in the text switches to the unkeyed form, which is always highlighted and
            // has no index region.
            if (oldFormatCandidates.IndexOf("0.") > -1) {
                c.isAlwaysHighlight = true;
                c.containsIndexRegion = false;
            }
            string[] candidatesString;
            // The text is split on tabs when a tab appears after the first character, and on
            // spaces otherwise. Empty pieces are dropped either way.
            if (oldFormatCandidates.IndexOf('\t') > 0) {
                candidatesString = oldFormatCandidates.Split(new char[] { '\t' },
                    StringSplitOptions.RemoveEmptyEntries);
            }
            else {
                candidatesString = oldFormatCandidates.Split(new char[] { ' ' },
                    StringSplitOptions.RemoveEmptyEntries);
            }
            // Clears keys and terms so the parse replaces any earlier content instead of adding to
            // it.
            c.index.Clear();
            c.candidateTerm.Clear();
            if (!c.containsIndexRegion) {
                for (int i = 0; i < candidatesString.Length; i++) {
                    // TrimStart removes all leading '0' and '.' characters, so "0.abc" gives "abc"
                    // and "0.0x" gives "x". Every term gets the key "0".
                    string candidate = candidatesString[i].TrimStart(new char[] { '0', '.' });
                    c.index.Add("0");
                    c.candidateTerm.Add(candidate);
                }
            }
            else {
                for (int i = 0; i < candidatesString.Length; i++) {
                    // The first piece is the key and the second is the term, so "1.a.b" gives key
                    // 1 and term a. Because empty pieces are dropped, "abc" and ".x" give the keys
                    // abc and x with an empty term.
                    string[] candidateSplited = candidatesString[i].Split(
                        new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    c.index.Add(candidateSplited[0]);
                    if (candidateSplited.Length >= 2)
                        c.candidateTerm.Add(candidateSplited[1]);
                    else
                        c.candidateTerm.Add("");
                }
            }

            c.rows = c.candidateTerm.Count + 1;
        }

        public static Candidates DeserializeFromOldFormat(string oldFormatCandidates)
        {
            Candidates c = new Candidates();
            _DeserializeFromOldFormat(oldFormatCandidates, c);
            return c;
        }

        public static CandidateSource ConvertStringToCandidateSource(string source)
        {
            if (String.IsNullOrEmpty(source))
            {
                return CandidateSource.CS_UNKNOWN;
            }

            UInt32 candidateSource;
            // Only unsigned decimal text is tried; negative or non-numeric text gives CS_UNKNOWN.
            if (UInt32.TryParse(source, out candidateSource))
            {
                try
                {
                    // Enum.IsDefined throws when the boxed UInt32 does not match the enum's
                    // underlying type. The catch turns that case, like any undefined value, into
                    // CS_UNKNOWN.
                    if (Enum.IsDefined(typeof(CandidateSource), candidateSource))
                    {
                        return (CandidateSource)candidateSource;
                    }
                }
                catch (Exception)
                {
                }
            }

            return CandidateSource.CS_UNKNOWN;
        }
    }
}
