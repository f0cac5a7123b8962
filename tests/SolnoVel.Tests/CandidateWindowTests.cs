/*
 * Drives the candidate windows through IMECandidateFormAdapter: the one-dimensional window that
 * shows a page of candidates, and the 2-D table that shows symbol and idiom pages. Each test feeds
 * the adapter the engine's text or XML. It then reads private fields through Ui.Field and the
 * testing-data dump to check what a window shows, where it sits, and what a click sends back to
 * the engine.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SolnoVel.GOWidgets;
using Xunit;

namespace SolnoVel.Tests
{
    [Collection("UI")]
    public class CandidateWindowTests
    {
        /// <summary>
        /// Two categories of eight symbols, on page 1 of 2. Each digit of FrontIndicators and
        /// RearIndicators belongs to the row at the same position, so "01" leaves row 0 without a
        /// back arrow and gives row 1 one.
        /// </summary>
        private const string SymbolXml = "<Candidates><Source>Symbol</Source><Title>符號表</Title><PageNumber>1</PageNumber>" +
            "<PageCount>2</PageCount><CurrentCategoryIndex>1</CurrentCategoryIndex><FrontIndicators>01</FrontIndicators>" +
            "<RearIndicators>11</RearIndicators><Keys>12345678</Keys>" +
            "<Category name=\"標點\"><T>，</T><T>。</T><T>、</T><T>；</T><T>：</T><T>？</T><T>！</T><T>…</T></Category>" +
            "<Category name=\"括號\"><T>（</T><T>）</T><T>「</T><T>」</T><T>『</T><T>』</T><T>【</T><T>】</T></Category></Candidates>";

        /// <summary>
        /// Pads a row of idioms with empty terms to a category's eight slots; a row of five gets
        /// three empty terms.
        /// </summary>
        private static string IdiomXml(List<string> row)
        {
            return "<Candidates><Source>Idiom</Source><PageNumber>1</PageNumber><PageCount>1</PageCount>" +
                "<CurrentCategoryIndex>0</CurrentCategoryIndex><Keys>12345678</Keys><Category name=\"一\">" +
                string.Concat(Enumerable.Range(0, 8).Select(i => "<T>" + (i < row.Count ? row[i] : "") + "</T>")) +
                "</Category></Candidates>";
        }

        [Fact]
        public void OneDWindow_ShowsThePageAtThePointHighlightedAndHides()
        {
            using (IMECandidateFormAdapter adapter = new IMECandidateFormAdapter())
            {
                IMEMapCodeForm window = Ui.Field<IMEMapCodeForm>(adapter, "m_1DForm");
                adapter.SetLocation(200, 300, 20);
                adapter.SetCandidates("1.甲 2.乙 3.丙 (1/2)");
                adapter.Show();
                adapter.SetCurrentCandiIndex(1);

                Assert.True(window.Visible);
                Assert.Equal(new Point(200, 300), window.Location);
                // The old format's page marker (1/2) is not kept as a term, so only the three
                // candidates remain.
                Assert.Equal(new[] { "甲", "乙", "丙" }, window.CandidateInfo().candidateTerm);
                Assert.Equal(1, Ui.Field<CandidateView>(window, "cv").HighlightedIndex);

                adapter.SetCandidates("<Candidates><CurrentItemIndex>0</CurrentItemIndex><Keys>12</Keys>" +
                    "<Category><T>天</T><T>地</T></Category></Candidates>");
                Assert.Equal(new[] { "天", "地" }, window.CandidateInfo().candidateTerm);

                adapter.Hide();
                Assert.False(window.Visible);
                Assert.Empty(window.CandidateInfo().candidateTerm);
            }
        }

        [Fact]
        public void OneDWindow_NearTheScreenEdgeIsDockedAboveTheCaret()
        {
            using (IMECandidateFormAdapter adapter = new IMECandidateFormAdapter())
            {
                IMEMapCodeForm window = Ui.Field<IMEMapCodeForm>(adapter, "m_1DForm");
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                adapter.SetLocation(area.Right - 5, area.Bottom - 5, 20);
                adapter.SetCandidates("1.甲 2.乙 3.丙 (1/2)");
                adapter.Show();

                // The left edge is clamped so the window ends flush with the working area's right
                // side. For example, with an area bottom of 1040 and a window 120 high, a caret at
                // 1035 puts the top at 1035 - 120 - 30 = 885.
                Assert.Equal(area.Right - window.Width, window.Left);
                // Flipped above the caret by its own height and the adjusted composition height.
                Assert.Equal(area.Bottom - 5 - window.Height - 30, window.Top);
            }
        }

        [Fact]
        public void SymbolTable_ShowsItsRowsAtThePointAndAClickReachesTheEngine()
        {
            EngineDouble engine = new EngineDouble(Ui.Chasew());
            // A click in the table reaches the engine through ClrClient, as the Messages assertion
            // below shows. ClrClient is set back to null at the end because the kernel is shared
            // between tests.
            GoingKernel.Instance.ClrClient = engine;
            using (IMECandidateFormAdapter adapter = new IMECandidateFormAdapter())
            {
                adapter.SetCandiFormStyle(1);
                adapter.SetCandidates(SymbolXml);
                IMETableForm2D table = adapter.TwoDForm;
                table.RequestSetLocation(300, 200, new OtherArgs(false, 20));

                GOWListView list = Ui.Field<GOWListView>(table, "imeListView1");
                Assert.True(table.Visible);
                Assert.Equal(new Point(300, 200), table.Location);
                // Each row has eleven cells: the category name, the back-arrow cell, the eight
                // terms, and the forward-arrow cell. The last cell is >> here because
                // RearIndicators starts with 1.
                Assert.Equal(new[] { "標點", "", "，", "。", "、", "；", "：", "？", "！", "…", ">>" },
                    list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text));
                Assert.Equal("<<", list.Items[1].SubItems[1].Text);
                Assert.Equal("第1頁，共2頁", Ui.Field<Label>(table, "lblPageInfo").Text);
                Assert.Equal(93, list.Columns[0].Width);

                Dictionary<string, string> dump = new Dictionary<string, string>();
                GoingKernel.Instance.FireDumpTestingDataEvent(dump);
                Assert.Equal("標點,括號", dump["NearHomophoneCandidatesCaptions"]);
                // The dump lists the category names joined by commas, and the window's entry
                // starts with its handle and screen position.
                Assert.StartsWith(table.Handle + ",300,200,", dump["symbolWindow"]);

                // A mouse-up at (50, 30) sends G9TwoDCandidateSelectedByMouse with those two
                // numbers and leaves the same pair in SelectedIndexOf2DCandidate.
                Ui.Mouse(list, "OnMouseUp", 50, 30);
                Assert.Equal(new[] { "G9TwoDCandidateSelectedByMouse 50 30" }, engine.Messages);
                Assert.Equal(new Point(50, 30), GoingKernel.Instance.SelectedIndexOf2DCandidate);
                Ui.DisposeTable(adapter);
            }
            GoingKernel.Instance.ClrClient = null;
        }

        [Fact]
        public void IdiomTable_ShowsFiveIdiomsARowInTheIdiomPanel()
        {
            // The expected counts of 5 and 1 idioms come from the idiom data loaded for 一; a
            // keyword that no idiom contains gives an empty list.
            List<List<string>> rows = GoingKernel.Instance.GetIdiom2DCandidateData("一");
            Assert.Equal(new[] { 5, 1 }, rows.Select(row => row.Count));
            Assert.All(rows.SelectMany(row => row), idiom => Assert.Contains("一", idiom));
            Assert.Empty(GoingKernel.Instance.GetIdiom2DCandidateData("龍"));

            using (IMECandidateFormAdapter adapter = new IMECandidateFormAdapter())
            {
                adapter.SetCandiFormStyle(1);
                adapter.SetCandidates(IdiomXml(rows[0]));
                GOWListView list = Ui.Field<GOWListView>(adapter.TwoDForm, "imeListView1");
                // Row 0 holds the keyword as the category name, an empty arrow cell, the five
                // idioms, and one empty cell.
                Assert.Equal(new[] { "一", "" }.Concat(rows[0]).Concat(new[] { "" }),
                    list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(cell => cell.Text));
                // The idiom panel hides both arrow columns and choices 6 to 8.
                Assert.Equal(new[] { 1, 7, 8, 9, 10 }, Enumerable.Range(0, 11).Where(i => list.Columns[i].Width == 0));
                Ui.DisposeTable(adapter);
            }
        }
    }
}
