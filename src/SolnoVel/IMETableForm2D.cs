/*
 * Shows a page of input-method candidates as a grid in a fixed-size window: each full group of
 * nine terms becomes one row holding a caption, an optional "<<" marker, up to eight terms and an
 * optional ">>" marker. SetCandidates is the entry point: it stores the candidates and page text,
 * AdjustAppearance picks a column layout from the data source name, SetTableContent rebuilds the
 * rows, and ApplyXmlAppearanceSetting resizes the list, hint labels and form when the source, the
 * row count or the idiom page changed. The caption cell of the current row is then highlighted.
 * Left clicks go to the kernel as coordinates, and captions and a layout-change count are added to
 * the kernel's test dump.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolnoVel.GOWidgets;

namespace SolnoVel
{
    /// <summary>
    /// Serves as both candidate form and going form; the two explicit events below hand subscribers
    /// to the Form's own SizeChanged and VisibleChanged.
    /// </summary>
    public class IMETableForm2D : GOWForm, ICandidateForm, IGoingForm
    {
        /// <summary>
        /// Column layout chosen per data source in AdjustAppearance and applied in
        /// SetDisplayPanelStyle.
        /// </summary>
        private enum DisplayPanelStyle
        {
            /// <summary>
            /// Caption, both marker columns and all eight term columns.
            /// </summary>
            FullPanel,
            /// <summary>
            /// Columns auto-sized to content, with both marker columns and terms 6 to 8 hidden.
            /// </summary>
            IdiomStylePanle,
            /// <summary>
            /// Caption, two markers and four wide term columns; terms 5 to 8 are hidden by zero
            /// width.
            /// </summary>
            HelfPanel
        }

        private const int MAX_SymCount = 50;
        private const int MAX_ItemCount = 100;
        private const int MAX_NameLen = 10;

        /// <summary>
        /// Added to the full-row count when estimating the rows shown; see
        /// ApplyXmlAppearanceSetting.
        /// </summary>
        private const int CONST_AdditionalListViewRowCount = 1;

        /// <summary>
        /// Kept between calls, so a data source name AdjustAppearance does not recognise keeps the
        /// previous layout.
        /// </summary>
        private DisplayPanelStyle m_currentDisplayPanelStyle = DisplayPanelStyle.FullPanel;
        /// <summary>
        /// Caption of each built row, refilled on every rebuild and exported through the test dump.
        /// </summary>
        private List<string> m_captions = new List<string>();
        private Color m_formBackColor = Color.FromArgb(25, 50, 112);
        private Color m_formForeColor = Color.White;
        private Color m_listViewBackColor = Color.DarkOrange;
        private Color m_listViewItemBackColor = Color.SteelBlue;
        private Color m_listViewForeColor = Color.White;
        private Color m_listViewSelectBackColor = Color.DarkOrange;
        private Color m_listViewSelectForeColor = Color.White;
        /// <summary>
        /// All eleven headers in display order, so ResetColumnHeader can auto-size them together.
        /// </summary>
        private List<ColumnHeader> m_allColumnHeader = new List<ColumnHeader>();
        private GoingKernel m_goingKernel;
        private ColumnHeader columnHeader1 = new ColumnHeader();
        private ColumnHeader columnHeader2 = new ColumnHeader();
        private ColumnHeader columnHeader3 = new ColumnHeader();
        private ColumnHeader columnHeader4 = new ColumnHeader();
        private ColumnHeader columnHeader5 = new ColumnHeader();
        private ColumnHeader columnHeader6 = new ColumnHeader();
        private ColumnHeader columnHeader7 = new ColumnHeader();
        private ColumnHeader columnHeader8 = new ColumnHeader();
        private ColumnHeader columnHeader9 = new ColumnHeader();
        private ColumnHeader columnHeader10 = new ColumnHeader();
        private ColumnHeader columnHeader11 = new ColumnHeader();
        /// <summary>
        /// Set when the data source name changes; forces the next ApplyXmlAppearanceSetting to
        /// relayout and is cleared there.
        /// </summary>
        private bool m_resetAppearance = false;
        /// <summary>
        /// Compared with each new source name to detect a change of data source.
        /// </summary>
        private string m_previousDataSourceName = "";
        /// <summary>
        /// Last page laid out in idiom style; a different page forces a relayout.
        /// </summary>
        private int m_previousPageNumber = 0;
        private Candidates m_candidates = new Candidates();
        /// <summary>
        /// Counts moves of the Esc hint label, reported in the test dump.
        /// </summary>
        private int m_layoutChangeCount = 0;

        private IContainer components;
        private Panel panel1;
        private Label label1;
        private Panel panel4;
        private Label lblEscInfo;
        private Label lblSelectKeys;
        private Label lblPageInfo;
        private Panel panel2;
        private Panel panel3;
        private GOWListView imeListView1;
        private Label lblOtherMessage;
        private Label lblFocusManipulation;

        public event RequestSetLocationWithoutParamsDelegate OnRequestSetLocationWithoutParams;

        event EventHandler IGoingForm.SizeChanged
        {
            add { this.SizeChanged += value; }
            remove { this.SizeChanged -= value; }
        }

        event EventHandler IGoingForm.VisibleChanged
        {
            add { this.VisibleChanged += value; }
            remove { this.VisibleChanged -= value; }
        }

        /// <summary>
        /// Uses the shared kernel instance.
        /// </summary>
        public IMETableForm2D(IMECandidateFormAdapter parent) : this(parent, GoingKernel.Instance)
        {
        }

        /// <summary>
        /// InitializeComponent must run before the font and column setup, which use the designer
        /// controls; registration with the UI manager comes last, once the form is built.
        /// </summary>
        public IMETableForm2D(IMECandidateFormAdapter parent, GoingKernel goingKernel)
        {
            m_goingKernel = goingKernel;
            EnableDumpingTestingData("symbolWindow");
            InitializeComponent();
            Application.EnableVisualStyles();
            SetAppearanceFontSize();
            SetColumnHeader();
            m_goingKernel.DumpTestingDataEvent += new FunTypeDumpTestingDataEvent(GoingKernel_DumpTestingDataEvent);
            m_goingKernel.UIManager.RegisterTwoDCandidateForm(this);
        }
        /// <summary>
        /// Dictionary.Add throws ArgumentException if either key is already in dumpList. Captions
        /// are joined with commas, e.g. "A,B,C".
        /// </summary>
        private void GoingKernel_DumpTestingDataEvent(Dictionary<string, string> dumpList)
        {
            dumpList.Add("NearHomophoneCandidatesCaptions", string.Join(",", m_captions.ToArray()));
            dumpList.Add("Old2DFormLayoutChangeCount", m_layoutChangeCount.ToString());
        }
        /// <summary>
        /// Reads imeTableSize (default 1) and gives every hint label and the list one shared font
        /// of 8, 11 or 12 points, with the title in bold Arial; any other value leaves the current
        /// fonts unchanged.
        /// </summary>
        private void SetAppearanceFontSize()
        {
            int widthStyle;

            widthStyle = m_goingKernel.Config.GetValue("AppearanceSetting", "imeTableSize", 1);

            switch (widthStyle)
            {
                case 0:
                    label1.Font = new Font("Arial", 8, FontStyle.Bold);
                    lblFocusManipulation.Font = lblSelectKeys.Font = lblPageInfo.Font = lblEscInfo.Font = lblOtherMessage.Font = imeListView1.Font = new Font("新細明體", 8);
                    break;
                case 1:
                    label1.Font = new Font("Arial", 10, FontStyle.Bold);
                    lblFocusManipulation.Font = lblSelectKeys.Font = lblPageInfo.Font = lblEscInfo.Font = lblOtherMessage.Font = imeListView1.Font = new Font("新細明體", 11);
                    break;
                case 2:
                    label1.Font = new Font("Arial", 12, FontStyle.Bold);
                    lblFocusManipulation.Font = lblSelectKeys.Font = lblPageInfo.Font = lblEscInfo.Font = lblOtherMessage.Font = imeListView1.Font = new Font("新細明體", 12);
                    break;
            }
        }

        /// <summary>
        /// Relayouts only when forced or when m_resetAppearance is set. Order matters: column
        /// widths are set before the list's extent is read from its item bounds, and the hint
        /// labels are placed before the form itself is resized.
        /// </summary>
        private void ApplyXmlAppearanceSetting(bool isForceApply)
        {
            int widthStyle,
                otherWidthAdjust,
                heightAdjust,
                rowHeightStyle;

            int lRowCount = 72;

            widthStyle = m_goingKernel.Config.GetValue("AppearanceSetting", "imeTableSize", 1);
            otherWidthAdjust = 23;
            heightAdjust = 18;
            rowHeightStyle = 1;

            // The config is read above, but nothing changes when returning here.
            if (m_resetAppearance == false && isForceApply == false)
            {
                return;
            }

            m_resetAppearance = false;
            SetAppearanceFontSize();

            //修正第幾頁時和字典顯示異常的問題
            if (m_candidates.candidateTerm.Count % 9 == 0)
            {
                // A multiple of nine gives Count/9 plus one, anything else plus two; e.g. 27 terms
                // give 4 and 30 terms give 5.
                lRowCount = m_candidates.candidateTerm.Count / 9 + CONST_AdditionalListViewRowCount;
            }
            else
            {
                lRowCount = (m_candidates.candidateTerm.Count / 9 + CONST_AdditionalListViewRowCount) + CONST_AdditionalListViewRowCount;
            }

            // Fixes the top strip at six pixels, which the form height sum below includes.
            this.panel1.Height = 6;

            // Widths must be set before the item bounds are read below.
            SetDisplayPanelStyle(widthStyle);

            switch (widthStyle)
            {
                case 0:
                    panel4.Height = 39;
                    if (lblOtherMessage.Text != "")
                    {
                        panel4.Height += 20;
                    }
                    imeListView1.RowHeight = 20;
                    // Only the smallest size takes the short-list height trimming below.
                    rowHeightStyle = 0;
                    heightAdjust = 8;
                    break;

                case 1:
                    panel4.Height = 48;

                    if (lblOtherMessage.Text != "")
                    {
                        panel4.Height += 20;
                    }
                    imeListView1.RowHeight = 22;
                    rowHeightStyle = 1;
                    heightAdjust = 18;
                    break;

                case 2:
                    panel4.Height = 55;

                    if (lblOtherMessage.Text != "")
                    {
                        panel4.Height += 20;
                    }
                    imeListView1.RowHeight = 25;
                    rowHeightStyle = 1;
                    heightAdjust = 18;
                    break;
            }

            if (imeListView1.Items.Count > 0)
            {
                // The list is sized to its content: right edge of the first row, bottom of the
                // last row; with no rows the previous size stays.
                imeListView1.Width = imeListView1.Items[0].Bounds.Right;
                imeListView1.Height = imeListView1.Items[imeListView1.Items.Count - 1].Bounds.Bottom;
            }


            //符號表如果不足九行時虛行的特殊處理（一般行寬為奇數，虛行寬為偶數，所以一零一零的扣，最後會變一零二零一零二零這樣子）
            if (lRowCount < 9 && rowHeightStyle == 0)//顯示行數不足9行，且行高為standard時
            {
                // Removes one row height per row missing below nine, plus one pixel on every even
                // step; e.g. 4 rows at height 20 give 5 steps, 2 of them even, so 102 pixels are
                // removed.
                int nStart = 1;
                for (int i = 0; i < 9 - lRowCount; i++)
                {
                    imeListView1.Height -= imeListView1.RowHeight;
                    if ((nStart % 2) == 0)//行數為偶數
                    {
                        imeListView1.Height -= 1;
                    }
                    nStart++;
                }
            }

            // Symbol tables show a third hint line, so the spare height is split into four gaps
            // instead of three.
            if (m_candidates.DataSourceName == "Symbol")
            {
                lblOtherMessage.Visible = true;
                // Right-aligns the page and Esc labels 15 pixels from the form edge, using the
                // form width from before the resize at the end of this method.
                lblPageInfo.Left = lblEscInfo.Left = this.Width - Math.Max(lblPageInfo.Width, lblEscInfo.Width) - 15;
                // Example: panel height 68 and label heights 16, 16 and 12 leave 24 spare pixels,
                // a gap of 6, so the message sits at 6, the page line at 24 and the Esc line at
                // 46.
                lblFocusManipulation.Top = lblPageInfo.Top = (panel4.Height - lblPageInfo.Height - lblEscInfo.Height - lblOtherMessage.Height) / 4 * 2 + lblOtherMessage.Height;
                lblSelectKeys.Top = lblEscInfo.Top = (panel4.Height - lblPageInfo.Height - lblEscInfo.Height - lblOtherMessage.Height) / 4 * 3 + lblPageInfo.Height + lblOtherMessage.Height;
                lblOtherMessage.Top = (panel4.Height - lblPageInfo.Height - lblEscInfo.Height - lblOtherMessage.Height) / 4;
                lblOtherMessage.Left = lblFocusManipulation.Left;
            }
            else
            {
                lblOtherMessage.Visible = false;
                // Two lines with three gaps; e.g. panel height 48 and two 16-pixel labels give a
                // gap of 5 and tops at 5 and 26.
                lblFocusManipulation.Top = lblPageInfo.Top = (panel4.Height - lblPageInfo.Height - lblEscInfo.Height) / 3;
                lblPageInfo.Left = lblEscInfo.Left = this.Width - Math.Max(lblPageInfo.Width, lblEscInfo.Width) - 15;
                lblSelectKeys.Top = lblEscInfo.Top = (panel4.Height - lblPageInfo.Height - lblEscInfo.Height) / 3 * 2 + lblPageInfo.Height;
            }

            // The form wraps the list plus fixed margins: 23 pixels of width, and in height the
            // hint panel, the 6-pixel strip and the size-dependent allowance.
            this.Width = imeListView1.Width + otherWidthAdjust;
            this.Height = imeListView1.Height + panel4.Height + panel1.Height + heightAdjust;

            this.BackColor = m_formBackColor;
            // The list background is fixed here; m_listViewBackColor colours the page label
            // instead.
            imeListView1.BackColor = Color.SteelBlue;
            imeListView1.ForeColor = m_listViewForeColor;
            lblFocusManipulation.ForeColor = m_formForeColor;
            lblSelectKeys.ForeColor = m_formForeColor;
            lblPageInfo.ForeColor = m_listViewBackColor;
            lblEscInfo.ForeColor = m_formForeColor;
            lblOtherMessage.ForeColor = Color.FromArgb(246, 209, 95);
        }

        private void ClearSymbolTable()
        {
            imeListView1.Items.Clear();
        }

        /// <summary>
        /// Called once from the constructor. Header texts number only the eight term columns 1 to
        /// 8; the caption column later shows the title, and the two marker columns stay blank.
        /// </summary>
        private void SetColumnHeader()
        {
            m_allColumnHeader = new List<ColumnHeader>();

            m_allColumnHeader.Add(columnHeader1);
            m_allColumnHeader.Add(columnHeader2);
            m_allColumnHeader.Add(columnHeader3);
            m_allColumnHeader.Add(columnHeader4);
            m_allColumnHeader.Add(columnHeader5);
            m_allColumnHeader.Add(columnHeader6);
            m_allColumnHeader.Add(columnHeader7);
            m_allColumnHeader.Add(columnHeader8);
            m_allColumnHeader.Add(columnHeader9);
            m_allColumnHeader.Add(columnHeader10);
            m_allColumnHeader.Add(columnHeader11);

            columnHeader1.Text = "";

            columnHeader2.Text = "";
            columnHeader2.TextAlign = HorizontalAlignment.Center;

            columnHeader3.Text = "1";
            columnHeader3.TextAlign = HorizontalAlignment.Center;

            columnHeader4.Text = "2";
            columnHeader4.TextAlign = HorizontalAlignment.Center;

            columnHeader5.Text = "3";
            columnHeader5.TextAlign = HorizontalAlignment.Center;

            columnHeader6.Text = "4";
            columnHeader6.TextAlign = HorizontalAlignment.Center;

            columnHeader7.Text = "5";
            columnHeader7.TextAlign = HorizontalAlignment.Center;

            columnHeader8.Text = "6";
            columnHeader8.TextAlign = HorizontalAlignment.Center;

            columnHeader9.Text = "7";
            columnHeader9.TextAlign = HorizontalAlignment.Center;

            columnHeader10.Text = "8";
            columnHeader10.TextAlign = HorizontalAlignment.Center;

            columnHeader11.Text = "";
            columnHeader11.TextAlign = HorizontalAlignment.Center;

            imeListView1.Columns.AddRange(
             new ColumnHeader[]
             {
                columnHeader1, columnHeader2, columnHeader3, columnHeader4, columnHeader5,
                columnHeader6, columnHeader7, columnHeader8, columnHeader9, columnHeader10,
                columnHeader11
             });
        }

        /// <summary>
        /// Resets hint texts, picks the panel style from DataSourceName and flags a relayout when
        /// that name differs from the previous call, then rebuilds the rows and highlights the
        /// current one.
        /// </summary>
        private void AdjustAppearance()
        {
            lblFocusManipulation.Text = "選擇顯示區間：↑↓←→ PgUp PgDn 鍵";
            lblSelectKeys.Text = "選擇輸出：1~8 數字鍵";
            lblEscInfo.Text = "關閉：Esc鍵";
            lblOtherMessage.Text = "";
            label1.Text = m_candidates.Title;

            switch (m_candidates.DataSourceName)
            {
                case "Symbol":
                    lblOtherMessage.Text = "";
                    m_currentDisplayPanelStyle = DisplayPanelStyle.FullPanel;
                    break;

                case "NearHomophone":
                    lblOtherMessage.Text = "";
                    m_currentDisplayPanelStyle = DisplayPanelStyle.FullPanel;
                    break;

                case "RadStroke":
                    lblOtherMessage.Text = "";
                    m_currentDisplayPanelStyle = DisplayPanelStyle.FullPanel;
                    break;

                case "SearchEngine":
                    lblOtherMessage.Text = "";
                    m_currentDisplayPanelStyle = DisplayPanelStyle.HelfPanel;
                    break;

                case "Idiom":
                    lblOtherMessage.Text = "";
                    m_currentDisplayPanelStyle = DisplayPanelStyle.IdiomStylePanle;
                    break;
            }

            // The first header carries the title because label1 itself stays hidden.
            columnHeader1.Text = label1.Text;

            if (this.m_previousDataSourceName != m_candidates.DataSourceName)
            {
                m_resetAppearance = true;
            }

            this.m_previousDataSourceName = m_candidates.DataSourceName;

            SetTableContent();
            // Must follow SetTableContent since it indexes the new rows; ListView throws
            // ArgumentOutOfRangeException when currentIndex has no row.
            Selected(m_candidates.currentIndex);
        }

        /// <summary>
        /// In full style, size 0 gives 80 and 25 pixels, sizes 1 and 2 give 93 and 30, and any
        /// other size collapses every column to zero width.
        /// </summary>
        private void SetDisplayPanelStyle(int imeTableSize)
        {
            int width1, width2;
            switch (m_currentDisplayPanelStyle)
            {
                case DisplayPanelStyle.FullPanel:


                    width1 = 0;
                    width2 = 0;
                    switch (imeTableSize)
                    {
                        case 0: width1 = 80; width2 = 25; break;
                        case 1:
                        case 2: width1 = 93; width2 = 30; break;
                    }

                    columnHeader1.Width = width1;
                    columnHeader2.Width = columnHeader3.Width = columnHeader4.Width = columnHeader5.Width = columnHeader6.Width = columnHeader7.Width = columnHeader8.Width = columnHeader9.Width = columnHeader10.Width = columnHeader11.Width = width2;
                    break;

                case DisplayPanelStyle.HelfPanel:
                    columnHeader1.Width = 80;
                    columnHeader2.Width = columnHeader11.Width = 30;
                    columnHeader3.Width = columnHeader4.Width = columnHeader5.Width = columnHeader6.Width = 120;
                    columnHeader7.Width = columnHeader8.Width = columnHeader9.Width = columnHeader10.Width = 0;
                    break;

                case DisplayPanelStyle.IdiomStylePanle:
                    // Content auto-sizing runs first so the zero widths below override it for the
                    // hidden columns.
                    ResetColumnHeader(m_allColumnHeader, ColumnHeaderAutoResizeStyle.ColumnContent);
                    columnHeader2.Width = columnHeader11.Width = columnHeader8.Width = columnHeader9.Width = columnHeader10.Width = 0;

                    break;
            }
        }

        /// <summary>
        /// Applies one auto-resize style to each header in the given list.
        /// </summary>
        private void ResetColumnHeader(List<ColumnHeader> source, ColumnHeaderAutoResizeStyle resizeStyle)
        {
            foreach (var item in source)
                item.AutoResize(resizeStyle);
        }

        /// <summary>
        /// The page label is set here because AdjustAppearance never writes it; e.g. page 2 of 5
        /// reads 第2頁，共5頁.
        /// </summary>
        public void SetCandidates(Candidates candidates)
        {
            m_candidates = candidates;

            lblPageInfo.Text = "第" + m_candidates.currentPage.ToString() + "頁，共" + m_candidates.totalPages.ToString() + "頁";

            AdjustAppearance();
        }

        /// <summary>
        /// BeginUpdate and EndUpdate bracket the swap and relayout so the list repaints once. A
        /// relayout is forced when the idiom page changed or the row count differs; otherwise only
        /// a pending reset flag triggers it.
        /// </summary>
        private void SetTableContent()
        {
            imeListView1.BeginUpdate();

            var tmpLViewItemCollection = CreateNewLViewItemCollection();
            // Taken before clearing so a change in row count can be detected.
            var oldCount = imeListView1.Items.Count;

            ClearSymbolTable();
            imeListView1.Items.AddRange(tmpLViewItemCollection.ToArray());

            if (m_currentDisplayPanelStyle == DisplayPanelStyle.IdiomStylePanle && m_previousPageNumber != m_candidates.currentPage)
            {
                // Recorded only in idiom style, so other styles leave the stored page unchanged.
                m_previousPageNumber = m_candidates.currentPage;
                ApplyXmlAppearanceSetting(true);
            }
            else
            {
                ApplyXmlAppearanceSetting(oldCount != imeListView1.Items.Count);
            }
            imeListView1.EndUpdate();
        }

        /// <summary>
        /// Builds one ListViewItem per full group of nine terms and records each caption for the
        /// test dump. On any exception the error is logged and the rows built so far are returned.
        /// </summary>
        private List<ListViewItem> CreateNewLViewItemCollection()
        {
            m_captions.Clear();
            List<ListViewItem> lvItemCollection = new List<ListViewItem>(8);
            ListViewItem lvItem = new ListViewItem();
            int indexRear = 0;
            bool isNextStart = false;

            try
            {
                // Leftover terms after the last full group produce no row; e.g. 30 terms give 3
                // rows.
                int nRow = m_candidates.candidateTerm.Count / 9;
                int indexTerms = 0;
                for (int i = 0; i < nRow; i++)
                {
                    isNextStart = false;
                    m_captions.Add(m_candidates.candidateTerm[indexTerms]);
                    // A new ListViewItem starts with one empty subitem, so index 0 is replaced by
                    // the caption in the item colours.
                    lvItem.SubItems[0] = new ListViewItem.ListViewSubItem(lvItem, m_candidates.candidateTerm[indexTerms],
                            m_listViewForeColor, m_listViewItemBackColor, imeListView1.Font);

                    // front and rear hold one character per row and '1' adds the marker; a string
                    // shorter than the row count throws and ends the build through the catch
                    // below.
                    lvItem = AddListViewSubItem(lvItem, (m_candidates.front[indexRear] == '1' ? "<<" : ""));

                    indexTerms++;

                    for (int j = 0; j < 8; j++)
                    {
                        // A first blank term is skipped with no cell; a second blank ends the row
                        // and jumps indexTerms to the next group. For caption, a, blank, b, blank:
                        // a and b are added, then indexTerms goes from 4 to 9, the next caption.
                        if (m_candidates.candidateTerm[indexTerms].Trim() == "")
                        {
                            if (isNextStart == true)
                            {
                                indexTerms += (8 - j);
                                break;
                            }
                            else
                            {
                                isNextStart = true;
                                indexTerms++;
                            }
                        }
                        else
                        {
                            lvItem = AddListViewSubItem(lvItem, m_candidates.candidateTerm[indexTerms]);
                            indexTerms++;
                        }
                    }

                    // Appended after the last cell actually added, so a row cut short by blanks
                    // shows this marker in an earlier column.
                    lvItem = AddListViewSubItem(lvItem, (m_candidates.rear[indexRear] == '1' ? ">>" : ""));
                    indexRear++;
                    lvItemCollection.Add(lvItem);
                    // A fresh item for the next row; the finished one stays in the collection.
                    lvItem = new ListViewItem();
                }
                return lvItemCollection;
            }
            catch (Exception ex)
            {
                // Logged under the caller's name; rows finished before the failure are still
                // returned, the one in progress is dropped.
                CSharpShareCode.FileLogController.WriteToErrLog("SetTableContent", ex);
            }

            return lvItemCollection;
        }

        /// <summary>
        /// Appends a cell in the list's item colours and font and returns the same item for
        /// chaining.
        /// </summary>
        private ListViewItem AddListViewSubItem(ListViewItem lvItem, string itemText)
        {
            lvItem.SubItems.Add(itemText, m_listViewForeColor, m_listViewItemBackColor, imeListView1.Font);

            return lvItem;
        }

        /// <summary>
        /// Highlights only the caption cell of the row; earlier highlights disappear because rows
        /// are rebuilt before each call.
        /// </summary>
        private void Selected(int index)
        {
            imeListView1.Items[index].SubItems[0].BackColor = m_listViewSelectBackColor;
            imeListView1.Items[index].SubItems[0].ForeColor = m_listViewSelectForeColor;
        }

        public void RequestSetLocation(int x, int y, OtherArgs args)
        {
            TriggerOnRequestSetLocation(x, y, args);
        }

        /// <summary>
        /// Raises the parameterless event only when it has subscribers.
        /// </summary>
        public void RequestSetLocation()
        {
            if (OnRequestSetLocationWithoutParams != null)
                OnRequestSetLocationWithoutParams();
        }

        /// <summary>
        /// Only left clicks are passed on, as the position carried by the list's CandidateMouseUp
        /// event, to Candidate2DSelect.
        /// </summary>
        private void m2DForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_goingKernel.Candidate2DSelect(e.X, e.Y);
            }
        }

        /// <summary>
        /// Copies the title into the first header again on every visibility change.
        /// </summary>
        private void IMETableForm2D_VisibleChanged(object sender, EventArgs e)
        {
            columnHeader1.Text = label1.Text;
        }

        private void lblEscInfo_LocationChanged(object sender, EventArgs e)
        {
            m_layoutChangeCount++;
        }

        /// <summary>
        /// Disposes the designer components when disposing managed resources, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 6-pixel top strip with a move cursor, a hint panel docked at the bottom and the
        /// list filling the rest; it also hooks the Esc label's LocationChanged counter, the list's
        /// CandidateMouseUp forwarding and the form's VisibleChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.panel1 = new Panel();
            this.label1 = new Label();
            this.panel4 = new Panel();
            this.lblOtherMessage = new Label();
            this.lblEscInfo = new Label();
            this.lblSelectKeys = new Label();
            this.lblFocusManipulation = new Label();
            this.lblPageInfo = new Label();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.imeListView1 = new GOWListView();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Cursor = Cursors.SizeAll;
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(406, 6);
            this.panel1.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.Highlight;
            this.label1.Font = new Font("PMingLiU", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            this.label1.ForeColor = SystemColors.HighlightText;
            this.label1.Location = new Point(3, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "符號表";
            this.label1.Visible = false;
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.Transparent;
            this.panel4.Controls.Add(this.lblOtherMessage);
            this.panel4.Controls.Add(this.lblEscInfo);
            this.panel4.Controls.Add(this.lblSelectKeys);
            this.panel4.Controls.Add(this.lblFocusManipulation);
            this.panel4.Controls.Add(this.lblPageInfo);
            this.panel4.Dock = DockStyle.Bottom;
            this.panel4.Location = new Point(0, 233);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(406, 77);
            this.panel4.TabIndex = 1;
            // 
            // lblOtherMessage
            // 
            this.lblOtherMessage.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.lblOtherMessage.AutoSize = true;
            this.lblOtherMessage.ForeColor = Color.White;
            this.lblOtherMessage.Location = new Point(4, 6);
            this.lblOtherMessage.Name = "lblOtherMessage";
            this.lblOtherMessage.Size = new Size(53, 12);
            this.lblOtherMessage.TabIndex = 6;
            this.lblOtherMessage.Text = "其他資訊";
            // 
            // lblEscInfo
            // 
            this.lblEscInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.lblEscInfo.AutoSize = true;
            this.lblEscInfo.BackColor = Color.Transparent;
            this.lblEscInfo.Font = new Font("PMingLiU", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            this.lblEscInfo.ForeColor = Color.White;
            this.lblEscInfo.Location = new Point(230, 52);
            this.lblEscInfo.Name = "lblEscInfo";
            this.lblEscInfo.Size = new Size(142, 16);
            this.lblEscInfo.TabIndex = 2;
            this.lblEscInfo.Text = "Esc鍵：關閉符號表";
            this.lblEscInfo.LocationChanged += new EventHandler(this.lblEscInfo_LocationChanged);
            // 
            // lblSelectKeys
            // 
            this.lblSelectKeys.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblSelectKeys.AutoSize = true;
            this.lblSelectKeys.BackColor = Color.Transparent;
            this.lblSelectKeys.Font = new Font("PMingLiU", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            this.lblSelectKeys.ForeColor = Color.White;
            this.lblSelectKeys.Location = new Point(3, 52);
            this.lblSelectKeys.Name = "lblSelectKeys";
            this.lblSelectKeys.Size = new Size(164, 16);
            this.lblSelectKeys.TabIndex = 3;
            this.lblSelectKeys.Text = "數字鍵1~ 8：選擇符號";
            // 
            // lblFocusManipulation
            // 
            this.lblFocusManipulation.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblFocusManipulation.AutoSize = true;
            this.lblFocusManipulation.BackColor = Color.Transparent;
            this.lblFocusManipulation.Font = new Font("PMingLiU", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            this.lblFocusManipulation.ForeColor = Color.White;
            this.lblFocusManipulation.Location = new Point(3, 26);
            this.lblFocusManipulation.Name = "lblFocusManipulation";
            this.lblFocusManipulation.Size = new Size(184, 16);
            this.lblFocusManipulation.TabIndex = 2;
            this.lblFocusManipulation.Text = "↑↓←→鍵：選擇符號列";
            // 
            // lblPageInfo
            // 
            this.lblPageInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.lblPageInfo.AutoSize = true;
            this.lblPageInfo.BackColor = Color.Transparent;
            this.lblPageInfo.Font = new Font("PMingLiU", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(136)));
            this.lblPageInfo.ForeColor = Color.White;
            this.lblPageInfo.Location = new Point(230, 26);
            this.lblPageInfo.Name = "lblPageInfo";
            this.lblPageInfo.Size = new Size(142, 16);
            this.lblPageInfo.TabIndex = 2;
            this.lblPageInfo.Text = "Esc鍵：關閉符號表";
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 6);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(406, 310);
            this.panel2.TabIndex = 4;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.Transparent;
            this.panel3.Controls.Add(this.imeListView1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(406, 310);
            this.panel3.TabIndex = 0;
            // 
            // imeListView1
            // 
            this.imeListView1.Alignment = ListViewAlignment.Default;
            this.imeListView1.BackColor = Color.LightSkyBlue;
            this.imeListView1.Cursor = Cursors.Default;
            this.imeListView1.Font = new Font("PMingLiU", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.imeListView1.ForeColor = Color.White;
            this.imeListView1.GridLines = true;
            this.imeListView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.imeListView1.HideSelection = false;
            this.imeListView1.Location = new Point(6, 0);
            this.imeListView1.Margin = new Padding(0);
            this.imeListView1.MultiSelect = false;
            this.imeListView1.Name = "imeListView1";
            this.imeListView1.RowHeight = 25;
            this.imeListView1.Scrollable = false;
            this.imeListView1.Size = new Size(393, 227);
            this.imeListView1.TabIndex = 0;
            this.imeListView1.UseCompatibleStateImageBehavior = false;
            this.imeListView1.View = View.Details;
            this.imeListView1.CandidateMouseUp += new MouseEventHandler(this.m2DForm_MouseUp);
            // 
            // IMETableForm2D
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.MidnightBlue;
            this.ClientSize = new Size(406, 316);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Cursor = Cursors.Default;
            this.FormBorderStyle = FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IMETableForm2D";
            this.VisibleChanged += new EventHandler(this.IMETableForm2D_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
