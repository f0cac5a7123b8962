/*
 * Checks the rules beneath the UI. These include parsing candidate pages from the old
 * space-separated text and from XML, and building candidate text and its shortening. They also
 * cover the layout a CandidateView computes, reading status-item numbers, and moving preference
 * choices between WinForms controls and a config. Each fact builds its inputs in memory and checks
 * the resulting fields directly, without showing a form.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Go9Resources;
using GOING;
using OVPreferences;
using Xunit;

namespace SolnoVel.Tests
{
    [Collection("UI")]
    public class RulesTests
    {
        [Fact]
        public void OldFormat_ReadsPagesIndexlessPagesAndTabs()
        {
            // Entries are "index.term" separated by spaces, followed by a "(current/total)" page
            // marker. rows comes out as 3 even though only two entries are given.
            Candidates page = Candidates.DeserializeFromOldFormat("1.甲 2.乙 (2/5)");
            Assert.Equal(new[] { "1", "2" }, page.index);
            Assert.Equal(new[] { "甲", "乙" }, page.candidateTerm);
            Assert.Equal(2, page.currentPage);
            Assert.Equal(5, page.totalPages);
            Assert.Equal(3, page.rows);

            // An index of 0 marks a page with no index region, which is always highlighted.
            Candidates indexless = Candidates.DeserializeFromOldFormat("0.甲 0.乙");
            Assert.True(indexless.isAlwaysHighlight);
            Assert.False(indexless.containsIndexRegion);
            Assert.Equal(new[] { "甲", "乙" }, indexless.candidateTerm);

            // When the text contains a tab, entries split on the tab and spaces stay inside a
            // term, so "a b" is one term.
            Assert.Equal(new[] { "a b", "c" }, Candidates.DeserializeFromOldFormat("1.a b\t2.c").candidateTerm);
        }

        [Fact]
        public void Xml_EmbedsCategoryNamesOrKeepsThemAsTypes()
        {
            const string xml = "<Candidates><CurrentCategoryIndex>0</CurrentCategoryIndex><Keys>1234</Keys>" +
                "<Category name=\"A\"><T>a1</T><T>a2</T></Category><Category name=\"B\"><T>b1</T></Category></Candidates>";
            // By default each category's name is put in the term list ahead of its own terms.
            Assert.Equal(new[] { "A", "a1", "a2", "B", "b1" }, Candidates.DeserializeFromXML(xml).candidateTerm);
            // With false, names go only to candidateType and terms only to candidateTerm.
            Candidates typed = Candidates.DeserializeFromXML(xml, false);
            Assert.Equal(new[] { "A", "B" }, typed.candidateType);
            Assert.Equal(new[] { "a1", "a2", "b1" }, typed.candidateTerm);

            // Without a current index the page holds no terms; without keys or an index region
            // the terms are numbered 1 to 9, then 0.
            Assert.Empty(Candidates.DeserializeFromXML("<Candidates><Keys>1</Keys><Category><T>x</T></Category></Candidates>").candidateTerm);
            Candidates numbered = Candidates.DeserializeFromXML("<Candidates><ContainsIndexRegion>false</ContainsIndexRegion>" +
                "<CurrentItemIndex>0</CurrentItemIndex><Category><T>x</T><T>y</T></Category></Candidates>");
            Assert.Equal(new[] { "1", "2" }, numbered.index);
            // All eleven terms are kept, but the generated labels stop at ten: 1 to 9, then 0.
            Candidates eleven = Candidates.DeserializeFromXML("<Candidates><ContainsIndexRegion>false</ContainsIndexRegion>" +
                "<CurrentItemIndex>0</CurrentItemIndex><Category>" + string.Concat(Enumerable.Repeat("<T>x</T>", 11)) + "</Category></Candidates>");
            Assert.Equal(11, eleven.candidateTerm.Count);
            Assert.Equal("1234567890".Select(c => c.ToString()), eleven.index);
        }

        [Fact]
        public void CandidateTexts_ShortenAndConvert()
        {
            Candidates page = new Candidates { currentPage = 1, totalPages = 3 };
            page.index.AddRange(new[] { "1", "2" });
            page.Categories.Add(new Category { Candidates = { new CandidateTerm("abc"), new CandidateTerm(new string('字', 40)) } });
            // The 40-character term is cut to 36 characters plus "...", and the page marker "
            // (1/3)" is appended after the last entry.
            Assert.Equal("1.abc 2." + new string('字', 36) + "... (1/3)", page.toString());
            // 39 is the 36 kept characters plus the three dots.
            Assert.Equal(39, page.Categories[0].Candidates[1].LengthInShortCandidate);
            // An empty page renders as an empty string, with no page marker.
            Assert.Equal("", new Candidates().toString());

            Candidates2D table = new Candidates2D { currentPage = 1, totalPages = 2 };
            table.index.Add("1");
            table.candidateTerm.Add("x");
            Assert.Equal("1.x (1/2)", table.toString());

            // Numbers map to CandidateSource values; a negative or out-of-range number falls back
            // to CS_UNKNOWN.
            Assert.Equal(CandidateSource.CS_Spelling, Candidates.ConvertStringToCandidateSource("1"));
            Assert.Equal(CandidateSource.CS_UNKNOWN, Candidates.ConvertStringToCandidateSource("-1"));
            Assert.Equal(CandidateSource.CS_UNKNOWN, Candidates.ConvertStringToCandidateSource("99"));

            // A character outside the BMP takes two UTF-16 chars but counts as one, so the length
            // is 2. The substring from 1 starts at the second character.
            Assert.Equal(2, StringLibrary.UCS4_GetLength("\U00020000字"));
            Assert.Equal("字", StringLibrary.UCS4_Substring("\U00020000字", 1));
            Set<string> set = new Set<string>();
            // The duplicate "a" is dropped, leaving two members.
            set.AddRange(new[] { "a", "b", "a" });
            Assert.Equal(2, set.Count);
            Assert.True(set.Exists("b"));
        }

        [Fact]
        public void CandidateView_LaysRowsOutSideBySideOrOneUnderAnother()
        {
            Candidates page = Candidates.DeserializeFromOldFormat("1.甲 2.乙乙 3.丙 (1/2)");

            // The default config lays rows side by side: each row's right edge meets the next
            // row's left edge at the same top.
            CandidateView horizontal = new CandidateView(CandidateViewConfig.MELDANO_Default_Config);
            horizontal.SetCandidatePage(page);
            Assert.Equal(3, horizontal.layout.RowRegion.Count);
            // A page with indexes starts with nothing highlighted.
            Assert.Equal(-1, horizontal.HighlightedIndex);
            Assert.True(horizontal.layout.RowRegion.Zip(horizontal.layout.RowRegion.Skip(1), (a, b) => a.Right == b.Left && a.Top == b.Top).All(x => x));
            // The two-character term gets a wider candidate region than the one-character term.
            Assert.True(horizontal.layout.CandidateRegion[1].Width > horizontal.layout.CandidateRegion[0].Width);
            Assert.True(horizontal.layout.FrameRegion.Right > horizontal.layout.RowRegion[2].Right);
            // The view is one pixel wider than its frame region; the vertical case below is
            // likewise one pixel taller than its last row.
            Assert.Equal(horizontal.layout.FrameRegion.Width + 1, horizontal.Width);

            // With true, rows are stacked, each row's top on the previous row's bottom at the same
            // left.
            CandidateView vertical = new CandidateView(new CandidateViewConfig(true));
            vertical.SetCandidatePage(Candidates.DeserializeFromOldFormat("0.甲 0.乙"));
            Assert.True(vertical.layout.RowRegion.Zip(vertical.layout.RowRegion.Skip(1), (a, b) => a.Bottom == b.Top && a.Left == b.Left).All(x => x));
            // An indexless page has no index column and starts on its current item.
            Assert.Equal(0, vertical.layout.IndexRegion[0].Width);
            Assert.Equal(0, vertical.HighlightedIndex);
            Assert.Equal(vertical.layout.RowRegion[1].Bottom + 1, vertical.Height);

            // A blank page still leaves a 1×1 view; only Reset brings the width to 0.
            vertical.SetCandidatePage(Candidates.DeserializeFromOldFormat(" "));
            Assert.Equal(new[] { 1, 1 }, new[] { vertical.Width, vertical.Height });
            vertical.Reset();
            Assert.Equal(0, vertical.Width);
        }

        [Fact]
        public void StatusItemList_ReadsTheNumbersItNames()
        {
            // Only 0, 4 and 3 give items, in the order written; 16 yields nothing and is left out.
            Assert.Equal(new[] { IconProvider.StatusItem.ZHEN, IconProvider.StatusItem.SYMBOL, IconProvider.StatusItem.SHORTCODE },
                IconProvider.GetStatusItemList("0,4,3,16").ToArray());
        }

        [Fact]
        public void Preferences_KeepTheDefaultInputMethodAndSkipListsInTheConfig()
        {
            ConfigHandler config = new ConfigHandler(null);
            RadioButton bpmf = new RadioButton(), cj = new RadioButton { Checked = true };
            var inputMethods = new Dictionary<string, Control> { { "bpmf", bpmf }, { "cj", cj } };
            // SaveDefaultIM stores the key of the checked radio button.
            PreferenceShareLibrary<Control>.SaveDefaultIM(config, inputMethods);
            Assert.Equal("cj", config.defaultInputMethod);
            cj.Checked = false;
            // LoadDefaultIM checks the button whose key matches the stored default.
            PreferenceShareLibrary<Control>.LoadDefaultIM(config, inputMethods);
            Assert.True(cj.Checked);

            CheckBox a = new CheckBox(), b = new CheckBox { Checked = true }, c = new CheckBox();
            var skip = new Dictionary<string, Control> { { "a", a }, { "b", b }, { "c", c } };
            var type = PreferenceShareLibrary<Control>.QuickKeyType.InputMethodNextBPMFSkipList;
            // The skip list stores the keys of the unchecked boxes, joined with commas.
            PreferenceShareLibrary<Control>.SetQuickKeyIMSetting(type, config, skip);
            Assert.Equal("a,c", config.GetValue("GlobalSetting", "InputMethodNextBPMFSkipList", ""));
            a.Checked = b.Checked = c.Checked = true;
            // Loading unchecks every box named in the list and checks the rest.
            PreferenceShareLibrary<Control>.LoadQuickKeyIMSetting(type, config, skip);
            Assert.Equal(new[] { false, true, false }, new[] { a.Checked, b.Checked, c.Checked });
        }
    }
}
