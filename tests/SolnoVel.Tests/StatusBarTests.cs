/*
 * Drives the status bar form end to end. Each fact starts it with an EngineDouble that offers some
 * input methods and reaches its named buttons, menus and head panel through the Ui helpers. It
 * then checks the messages the double recorded, button modes and positions, config.xml contents,
 * the tool log and the bar's place across restarts. The facts share the kernel singleton,
 * config.xml, the ExternalTool.log file and registry state, so they run in the UI collection.
 * Several reset the kernel with Init and null sections when done.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SolnoVel.GOWidgets;
using Xunit;

namespace SolnoVel.Tests
{
    [Collection("UI")]
    public class StatusBarTests
    {
        /// <summary>
        /// Builds one GlobalSetting section holding a single key, as Init expects.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> Sections(string key, string value)
        {
            return new Dictionary<string, Dictionary<string, string>> {
                { "GlobalSetting", new Dictionary<string, string> { { key, value } } } };
        }

        /// <summary>
        /// Polls the tool log every 100 ms until it has at least the given number of lines or 30
        /// seconds pass. It then returns whatever lines exist, or an empty list if the file never
        /// appeared.
        /// </summary>
        private static List<string> WaitForToolLog(int lines)
        {
            string log = Path.Combine(UiFixture.UserDataDir, "ExternalTool.log");
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 30000 && (!File.Exists(log) || File.ReadAllLines(log).Length < lines))
                Thread.Sleep(100);
            return File.Exists(log) ? File.ReadAllLines(log).ToList() : new List<string>();
        }

        [Fact]
        public void Start_ShowsTheBarAtTheBottomRightWithoutASavedPlace()
        {
            // Remove any saved bar place so the default start position applies; false means no
            // error if the key is absent.
            Registry.CurrentUser.DeleteSubKeyTree("Software\\Going32", false);
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                Rectangle area = Screen.GetWorkingArea(form.Location);
                Assert.True(form.Visible);
                // The bottom may sit up to 4 pixels above the working area's bottom, but the right
                // edge must match exactly.
                Assert.InRange(form.Bottom, area.Bottom - 4, area.Bottom);
                Assert.Equal(area.Right, form.Right);
            }
        }

        [Fact]
        public void ChineseEnglishButton_ChangesModeThroughTheEngine()
        {
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                // A left button-up sends one mode-change message with both arguments 0, and the
                // button shows English afterwards.
                Ui.Mouse(Ui.Field<GOWButton>(form, "m_btZhEn"), "OnMouseUp");
                Assert.Equal(new[] { "G9ChineseOrEnglishModeByMouse 0 0" }, engine.Messages);
                Assert.Equal("English", Ui.Field<GOWButton>(form, "m_btZhEn").Mode);

                // A right click opens the input-method menu with the bar's tool tips off, and
                // they come back when the menu closes.
                ToolTip tips = Ui.Field<ToolTip>(form, "toolTip1");
                // The callback is set up before the right click that opens the menu. It records
                // whether the tool tips were active at that moment and closes the menu.
                bool? tipsWhileOpen = null;
                Ui.WhileModal(form, () =>
                {
                    tipsWhileOpen = tips.Active;
                    Ui.CloseMenu(Ui.Field<ContextMenu>(form, "m_cmModule"));
                });
                Ui.Mouse(Ui.Field<GOWButton>(form, "m_btZhEn"), "OnMouseUp", button: MouseButtons.Right);
                // Let pending window messages run so the menu's close handling finishes before the
                // checks.
                Application.DoEvents();
                Assert.False(tipsWhileOpen);
                Assert.True(tips.Active);
                Assert.False(form.IsStatusMenuVisible());
            }
        }

        [Fact]
        public void HalfOrFullwidthButton_ChangesModeThroughTheEngine()
        {
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                Ui.Mouse(Ui.Field<GOWButton>(form, "m_btHalfOrFullwidth"), "OnMouseUp");
                Assert.Equal(new[] { "G9ChangeHalforWidthModeByMouse 0 0" }, engine.Messages);
                Assert.Equal("FullType", Ui.Field<GOWButton>(form, "m_btHalfOrFullwidth").Mode);
            }
        }

        [Fact]
        public void InputMethodMenu_ListsMethodsLessTheSkipListAndSwitches()
        {
            // Init with one identifier in the BPMF skip list. The engine offers three methods, and
            // the menu is expected to show only two captions.
            GoingKernel.Instance.Init(GoingKernel.Instance.GetInstallDirFromKernel(), UiFixture.UserDataDir,
                Sections("InputMethodNextBPMFSkipList", "OVIMTobacco-bpmf_punctuation"));
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.Bpmf(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                ContextMenu menu = Ui.Field<ContextMenu>(form, "m_cmModule");
                List<string> captions = null;
                Ui.WhileModal(form, () =>
                {
                    captions = menu.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToList();
                    // Clicking the second item while the menu is up makes the engine record a
                    // switch to OVIMSearchTyping.
                    menu.MenuItems[1].PerformClick();
                    Ui.CloseMenu(menu);
                });
                Ui.Mouse(Ui.Field<GOWButton>(form, "m_btInputMethodType"), "OnMouseUp");

                // Captions carry an accelerator prefix and, after a tab, the hot key text, which
                // is empty when there is none.
                Assert.Equal(new[] { "(&A) 追音\t", "(&S) 英打\tCtrl + ]" }, captions);
                Assert.Equal(new[] { "switch OVIMSearchTyping" }, engine.Messages);
                Assert.Equal("OVIMSearchTyping", Ui.Field<GOWButton>(form, "m_btInputMethodType").Mode);
                // After the switch, the Chinese/English, width and symbol buttons hide while the
                // preferences button stays.
                Assert.False(Ui.Field<GOWButton>(form, "m_btZhEn").Visible);
                Assert.False(Ui.Field<GOWButton>(form, "m_btHalfOrFullwidth").Visible);
                Assert.False(Ui.Field<GOWButton>(form, "m_btSymbol").Visible);
                Assert.True(Ui.Field<GOWButton>(form, "m_btPref").Visible);
            }
            GoingKernel.Instance.Init(GoingKernel.Instance.GetInstallDirFromKernel(), UiFixture.UserDataDir, null);
        }

        [Fact]
        public void ChineseInputMethod_LaysOutItsButtonsAfterTheHead()
        {
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                string[] order = { "m_btZhEn", "m_btHalfOrFullwidth", "m_btInputMethodType", "m_btSymbol", "m_btPref" };
                // Buttons overlap their neighbour by one pixel, all at Y = −1. The first starts at
                // the head width minus 1, and each next one at the previous right edge minus 1.
                // For a 30-wide head and 20-wide buttons, that gives 29, then 48.
                int x = Ui.Field<GOWPanel>(form, "m_pnHead").Width - 1;
                foreach (string name in order)
                {
                    GOWButton button = Ui.Field<GOWButton>(form, name);
                    Assert.True(button.Visible, name);
                    Assert.Equal(new Point(x, -1), button.Location);
                    x = button.Right - 1;
                }
                // The status item list names no SHORTCODE, so the button stays hidden even for an
                // input method that offers short codes.
                Assert.False(Ui.Field<GOWButton>(form, "m_btShortCode").Visible);
            }
        }

        [Fact]
        public void SymbolButton_AsksTheEngineForTheSymbolTable()
        {
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                Ui.Mouse(Ui.Field<GOWButton>(form, "m_btSymbol"), "OnMouseUp");
                Assert.Equal(new[] { "G9ShowSymbolFormByMouse 0 0" }, engine.Messages);
            }
        }

        [Fact]
        public void ShortCodeMenu_TurnsOnEachModeThroughTheEngine()
        {
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                ContextMenu menu = Ui.Field<ContextMenu>(form, "m_cmExpressType");
                // Clicking every short-code item in menu order sends one enable message per item.
                foreach (MenuItem item in menu.MenuItems)
                    item.PerformClick();
                Assert.Equal(new[] { "G9EnableAcronymModeByMouse 0 0", "G9EnableSubseqModeByMouse 0 0", "G9EnablePhraseModeByMouse 0 0" },
                    engine.Messages);

                // An English input method has no phrase mode.
                Assert.True(menu.MenuItems["Phrase"].Visible);
                // Switching through the engine double updates the form, which hides the Phrase
                // item.
                engine.switchInputMethodByIdentifier("OVIMSearchTyping");
                Assert.False(menu.MenuItems["Phrase"].Visible);
            }
        }

        [Fact]
        public void PreferenceSettings_AreSavedReloadedAndMarked()
        {
            // Start with no config file, so the values read back below come only from these
            // clicks.
            File.Delete(Path.Combine(UiFixture.UserDataDir, "config.xml"));
            EngineDouble engine = new EngineDouble(Ui.Chasew(), Ui.English());
            using (IMEStatusForm form = Ui.StartStatusForm(engine))
            {
                // Each menu choice saves the config and asks the engine to reload, giving three
                // reload messages.
                Ui.Field<MenuItem>(form, "m_tsmiCompSizeLevel_One").PerformClick();
                Ui.Field<MenuItem>(form, "m_compBGBasicColor").PerformClick();
                Ui.Field<MenuItem>(form, "replaceReturnToF9Menu").PerformClick();

                Assert.Equal(3, engine.Messages.Count(message => message == "G9ReloadConfig 0 0"));
                // A new handler reads the file back, so this checks what was written rather than
                // what the form holds.
                IConfig saved = new OVPreferences.ConfigHandler();
                Assert.Equal(24, saved.GetValue("GlobalSetting", "customCompDisplayFontSize", 0));
                Assert.Equal(24, saved.GetValue("GlobalSetting", "customCandiDisplayFontSize", 0));
                Assert.Equal("Blue", saved.GetValue("GlobalSetting", "CandidateColor", ""));
                Assert.True(saved.GetValue("GlobalSetting", "replaceReturnKeyToF9", false));
            }

            // The marks follow config.xml after a restart too.
            GoingKernel.Instance.Init(GoingKernel.Instance.GetInstallDirFromKernel(), UiFixture.UserDataDir,
                OVPreferences.ConfigHandler.ReadSections(Path.Combine(UiFixture.UserDataDir, "config.xml")));
            // The chosen items carry the "(已選用)" suffix, and the others keep their plain captions.
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                Assert.Equal("特大", Ui.Field<MenuItem>(form, "m_tsmiCompSizeLevel_Zero").Text);
                Assert.Equal("大(已選用)", Ui.Field<MenuItem>(form, "m_tsmiCompSizeLevel_One").Text);
                Assert.Equal("小", Ui.Field<MenuItem>(form, "m_tsmiCompSizeLevel_Three").Text);
                Assert.Equal("基本配色(已選用)", Ui.Field<MenuItem>(form, "m_compBGBasicColor").Text);
                Assert.Equal("追音４配色", Ui.Field<MenuItem>(form, "m_compBGProColor").Text);
                Assert.Equal("相容一代文采(將取代剪貼簿)", Ui.Field<MenuItem>(form, "replaceReturnToF9Menu").Text);
            }
            // Remove the file and reset the kernel for later tests.
            File.Delete(Path.Combine(UiFixture.UserDataDir, "config.xml"));
            GoingKernel.Instance.Init(GoingKernel.Instance.GetInstallDirFromKernel(), UiFixture.UserDataDir, null);
        }

        [Fact]
        public void PreferenceTools_StartTheExternalProgramsWithTheirArguments()
        {
            // Start from an empty log, so line counts match the clicks.
            File.Delete(Path.Combine(UiFixture.UserDataDir, "ExternalTool.log"));
            int reloads = 0;
            FunKernelReloadedEvent countReload = cfg => Interlocked.Increment(ref reloads);
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                GoingKernel.Instance.KernelReloadedEvent += countReload;
                ContextMenu menu = Ui.Field<ContextMenu>(form, "m_cmUtil");
                string[] tools = { "(&D) 詞庫編輯", "(&R) 略語庫編輯", "匯入隨身包\tCtrl+Alt+I", "匯出隨身包\tCtrl+Alt+O", "線上更新", "MonitorStatus" };
                // Click one tool at a time and wait until the log has one line per tool so far,
                // which keeps the log in click order.
                foreach (string caption in tools)
                {
                    menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == caption).PerformClick();
                    WaitForToolLog(System.Array.IndexOf(tools, caption) + 1);
                }
                // The dictionary editor reloads the kernel before it starts and again when it exits.
                Stopwatch watch = Stopwatch.StartNew();
                // Pump the message loop while waiting up to 30 seconds for the eight reloads.
                while (watch.ElapsedMilliseconds < 30000 && reloads < 8)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                GoingKernel.Instance.KernelReloadedEvent -= countReload;
            }
            Assert.Equal(8, reloads);
            // Each log line is the program name and its arguments; the monitor is given this
            // process's id.
            Assert.Equal(new[] {
                "Chasew4UserDicEditor.exe 0", "Chasew4UserDicEditor.exe 1", "Chasew4UserDicEditor.exe 0 ImportPersonalPack",
                "Chasew4UserDicEditor.exe 0 ExportPersonalPack", "Chasew_ProductUpdateCaller.exe /force",
                "MonitorGoingStatus.exe " + Process.GetCurrentProcess().Id }, WaitForToolLog(6));
        }

        /// <summary>
        /// Simulates a head drag. It presses with the cursor 5 pixels inside the bar's corner,
        /// moves the cursor so that point lands 5 pixels inside the target, then releases, leaving
        /// the bar's top-left at the target.
        /// </summary>
        private static void Drag(IMEStatusForm form, Point to)
        {
            GOWPanel head = Ui.Field<GOWPanel>(form, "m_pnHead");
            Cursor.Position = new Point(form.Left + 5, form.Top + 5);
            Ui.Mouse(head, "OnMouseDown");
            Cursor.Position = new Point(to.X + 5, to.Y + 5);
            Ui.Mouse(head, "OnMouseMove");
            Ui.Mouse(head, "OnMouseUp");
        }

        [Fact]
        public void DraggingTheHead_DocksTheBarAndTheNextStartRestoresIt()
        {
            Point docked;
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                Rectangle area = Screen.GetWorkingArea(form.Location);
                // Past the right edge: the bar is docked inside the working area.
                Drag(form, new Point(area.Right + 100, area.Top + 200));
                // The width is subtracted so the right edge sits on the working area's right edge,
                // while Y stays 200 below the top.
                docked = new Point(area.Right - form.Width, area.Top + 200);
                Assert.Equal(docked, form.Location);
            }
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                // A fresh start restores the docked place.
                Assert.Equal(docked, form.Location);
            }
        }

        [Fact]
        public void ClickingTheHeadWithoutMoving_OpensTheAboutDialog()
        {
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                GOWPanel head = Ui.Field<GOWPanel>(form, "m_pnHead");
                Form dialog = null;
                Ui.WhileModal(form, () =>
                {
                    dialog = Application.OpenForms.OfType<IMECopyRightFormGoing>().Single();
                    dialog.Close();
                });
                // A press and release with no move between them counts as a click, which opens the
                // about dialog modally; the callback above closes it.
                Cursor.Position = new Point(form.Left + 5, form.Top + 5);
                Ui.Mouse(head, "OnMouseDown");
                Ui.Mouse(head, "OnMouseUp");
                Assert.NotNull(dialog);
                Assert.True(dialog.IsDisposed);
            }
        }

        [Fact]
        public void Dump_ListsEveryNamedControlOfTheBar()
        {
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                Dictionary<string, string> dump = new Dictionary<string, string>();
                GoingKernel.Instance.FireDumpTestingDataEvent(dump);

                // statusWindow holds the handle, left, top, width, height and a trailing True,
                // comma-separated.
                string[] bar = dump["statusWindow"].Split(',');
                Assert.Equal(new[] { form.Handle.ToString(), form.Left.ToString(), form.Top.ToString(),
                    form.Width.ToString(), form.Height.ToString(), "True" }, bar);
                // Each visible control's entry ends in True, while the hidden short-code button's
                // entry ends in False.
                foreach (string name in new[] { "clientAreaOfCurrentIME", "clientAreaOfButtonChiEn", "clientAreaOfButtonSymbol",
                    "clientAreaOfButtonPref", "clientAreaOfButtonEngFuHa", "clientAreaOfPanelHead" })
                    Assert.EndsWith(",True", dump[name]);
                Assert.EndsWith(",False", dump["clientAreaOfButtonShortCode"]);
            }
        }
    }
}
