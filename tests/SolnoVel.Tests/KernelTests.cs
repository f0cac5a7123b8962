/*
 * Exercises the kernel singleton, the configuration handler, registry storage and window placement
 * as xUnit facts in the shared "UI" collection, so they never run in parallel with each other or
 * with other tests in that collection. Several facts change process-wide state: config.xml in the
 * fixture's user-data folder, the config, input methods and event subscribers of
 * GoingKernel.Instance, and registry keys. Some facts put that state back at the end by deleting
 * the file, firing a reload or calling Init with null sections. Two form doubles stand in for the
 * composition and candidate windows, so UIManager placement can be triggered by calling Request
 * directly.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CSharpShareCode;
using GOING;
using OVPreferences;
using SolnoVel.GOWidgets;
using Xunit;

namespace SolnoVel.Tests
{
    /// <summary>
    /// Composition window double with a fixed caret mode and a caret X of 10. Its Request raises
    /// the base form's set-location request directly, so a test can trigger placement by whatever
    /// listens to the form.
    /// </summary>
    public class CompositionFormDouble : GOWForm, ICompositionForm
    {
        public void ChangeCompModeTo(IMECompMode compMode) { }
        public IMECompMode GetCompMode() { return IMECompMode.CaretGoingMode; }
        public int GetCaretPosX() { return 10; }
        public void Request(Point location, OtherArgs args) { TriggerOnRequestSetLocation(location.X, location.Y, args); }
    }

    /// <summary>
    /// Candidate window double whose parameterless request event accepts and drops subscribers, so
    /// only the location request raised by Request can reach a listener.
    /// </summary>
    public class CandidateFormDouble : GOWForm, ICandidateForm
    {
        public event RequestSetLocationWithoutParamsDelegate OnRequestSetLocationWithoutParams { add { } remove { } }
        public void Request(Point location, OtherArgs args) { TriggerOnRequestSetLocation(location.X, location.Y, args); }
    }

    [Collection("UI")]
    public class KernelTests
    {
        /// <summary>
        /// Tests delete this file to start from, and return to, a state with no saved settings.
        /// </summary>
        private static string ConfigPath
        {
            get { return Path.Combine(UiFixture.UserDataDir, "config.xml"); }
        }

        [Fact]
        public void SavedSetting_IsWhatConfigReturnsAfterTheReload()
        {
            // Start with no file, so the saved file holds only the values set below.
            File.Delete(ConfigPath);
            ConfigHandler handler = new ConfigHandler();
            handler.customCandiDisplayFontSize = 20;
            // The raw list has a stray space, an empty entry and a duplicate "a"; the assertion
            // below expects them trimmed, dropped and merged into "a,b".
            handler.setQuickKeyIMInfo("InputMethodNextPinyinSkipList", "a, b,,a");
            handler.Save();

            IConfig reloaded = null;
            // A temporary listener captures the config passed to the event. It is removed right
            // after firing, so later reloads don't write to this local.
            FunKernelReloadedEvent listener = cfg => reloaded = cfg;
            GoingKernel.Instance.KernelReloadedEvent += listener;
            GoingKernel.Instance.FireKernelReloadedEvent();
            GoingKernel.Instance.KernelReloadedEvent -= listener;

            // The event must hand out the kernel's current Config object itself. 20 must win over
            // the default 12 because it was read back from the saved file.
            Assert.Same(GoingKernel.Instance.Config, reloaded);
            Assert.Equal(20, reloaded.GetValue("GlobalSetting", "customCandiDisplayFontSize", 12));
            Assert.Equal("a,b", reloaded.GetStringSet("GlobalSetting", "InputMethodNextPinyinSkipList", "").ToString());
            // Delete the file and reload again, so the kernel's config returns to defaults for the
            // other tests in the collection.
            File.Delete(ConfigPath);
            GoingKernel.Instance.FireKernelReloadedEvent();
        }

        [Fact]
        public void Config_GivesTheDefaultForAMissingOrUnreadableValue()
        {
            // Sections built in memory. "big" and "yes" can't be read as an int or a bool, so the
            // defaults 7 and true come back, while a string value is returned as it is.
            IConfig config = new ConfigHandler(new Dictionary<string, Dictionary<string, string>> {
                { "GlobalSetting", new Dictionary<string, string> { { "size", "big" }, { "on", "yes" }, { "name", "x" } } } });
            Assert.Equal(7, config.GetValue("GlobalSetting", "size", 7));
            Assert.True(config.GetValue("GlobalSetting", "on", true));
            Assert.Equal("x", config.GetValue("GlobalSetting", "name", "d"));
            // A section that isn't present also gives the default.
            Assert.Equal("d", config.GetValue("AppearanceSetting", "name", "d"));
            Assert.Equal("p,q", config.GetStringSet("GlobalSetting", "missing", "p,q").ToString());

            File.Delete(ConfigPath);
            // With no config.xml, a handler built from the file has an empty default input method.
            Assert.Equal("", new ConfigHandler().defaultInputMethod);
        }

        [Fact]
        public void InputMethods_AreFilledInAndAnnouncedOnlyWhenTheyChange()
        {
            // Seed the list with one method before listening, so the first fire below already
            // counts as a change.
            GoingKernel.Instance.FireInputMethodsChangedEvent(new List<InputMethodInfo> { Ui.Bpmf() });
            int announced = 0;
            FunInputMethodsChangedEvent listener = list => announced++;
            GoingKernel.Instance.InputMethodsChangedEvent += listener;
            GoingKernel.Instance.FireInputMethodsChangedEvent(new List<InputMethodInfo> { Ui.Chasew(), Ui.English() });
            GoingKernel.Instance.FireInputMethodsChangedEvent(new List<InputMethodInfo> { Ui.Chasew(), Ui.English() });
            GoingKernel.Instance.FireInputMethodsChangedEvent(new List<InputMethodInfo> { Ui.English(), Ui.Chasew() });
            GoingKernel.Instance.InputMethodsChangedEvent -= listener;

            // The same identifiers again are no change; the same ones in another order are.
            Assert.Equal(2, announced);
            // The stored list is the one from the last fire, with the English method first.
            Assert.True(GoingKernel.Instance.InputMethodInfos[0].IsEnglishInputMethod);
            Assert.Equal("A", GoingKernel.Instance.InputMethodInfos[1].MenuHotKey);
            // needToUpdate treats two nulls as no change, but null against an empty list as a
            // change.
            Assert.False(InputMethodInfo.needToUpdate(null, null));
            Assert.True(InputMethodInfo.needToUpdate(null, new List<InputMethodInfo>()));
        }

        [Fact]
        public void OtherMembers_FollowWhatTheEngineReports()
        {
            GoingKernel kernel = GoingKernel.Instance;
            // Init with in-memory sections makes the configured default input method the suggested
            // one.
            kernel.Init(kernel.GetInstallDirFromKernel(), UiFixture.UserDataDir, new Dictionary<string, Dictionary<string, string>> {
                { "GlobalSetting", new Dictionary<string, string> { { "defaultInputMethod", "OVIMTobacco-cj" } } } });
            Assert.True(kernel.IsInitialized());
            Assert.Equal("OVIMTobacco-cj", kernel.SuggestedInputMethodId);

            // A fired output filter change is remembered as the suggested filter.
            kernel.FireOutputFilterChangedEvent(G9OutputFilterId.OVOFConvSC2TC);
            Assert.Equal(G9OutputFilterId.OVOFConvSC2TC, kernel.SuggestOutputFilterID);

            // The Return-to-F9 switch is written into the live config, not only announced.
            kernel.FireReplaceReturnKeyToF9ChangedEvent(true);
            Assert.True(kernel.Config.GetValue("GlobalSetting", "replaceReturnKeyToF9", false));

            List<string> heard = new List<string>();
            kernel.ContextActivatedEvent += cfg => heard.Add("activated");
            kernel.WordCompleteEvent += (word, pingYing) => heard.Add(word + pingYing);
            kernel.TTSOnOffChangedEvent += isOn => heard.Add("tts " + isOn);
            kernel.FireContextActivatedEvent();
            kernel.FireWordCompleteEvent("字", "zi");
            kernel.FireTTSOnOffChangedEvent(true);
            // The handlers only append to the local list, so the asserted order is the firing
            // order.
            Assert.Equal(new[] { "activated", "字zi", "tts True" }, heard);

            RegisterInfo given = new RegisterInfo { userName = "given" };
            // A default VersionPolicy passes the given info through unchanged. After
            // SetRegistration, the kernel's policy replaces the user name with the registered one.
            Assert.Equal("given", new VersionPolicy().OverrideRegisterInfo(given).userName);
            kernel.SetRegistration("engine", "", "", "", "", "0");
            Assert.Equal("engine", kernel.VersionPolicy.OverrideRegisterInfo(given).userName);
            // Init with null sections resets the kernel config for the later tests.
            kernel.Init(kernel.GetInstallDirFromKernel(), UiFixture.UserDataDir, null);
        }

        [Fact]
        public void Storage_GivesTheDefaultOnlyWhenNothingIsStored()
        {
            // Storage under a test-only key path, separate from the UIManager test's path.
            IStorage storage = new RegistryStorage("Software\\SolnoVel.Tests.Storage");
            // The factory default is used only while nothing is stored under "P".
            Assert.Equal(new Point(1, 2), storage.LoadPoint("P", () => new Point(1, 2)));
            storage.SavePoint("P", 5, 6);
            Assert.Equal(new Point(5, 6), storage.LoadPoint("P", () => new Point(1, 2)));
            storage.SaveSize("P", 7, 8);
            Assert.Equal(new Size(7, 8), storage.LoadSize("P", () => Size.Empty));
            // A stored value that can't be parsed as an integer gives the default 3. A missing
            // string key likewise gives its default.
            storage.SaveString("I", "not a number");
            Assert.Equal(3, storage.LoadInteger("I", 3));
            Assert.Equal("d", storage.LoadString("S", "d"));
        }

        [Fact]
        public void UIManager_PlacesTheFormsItIsHandedIn()
        {
            IStorage storage = new RegistryStorage("Software\\SolnoVel.Tests.UIManager");
            // Placement is checked against the primary screen's working area.
            UIManager manager = new UIManager(new GoingScreens(), storage);
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            using (CompositionFormDouble composition = new CompositionFormDouble { Size = new Size(100, 20) })
            using (CandidateFormDouble oneD = new CandidateFormDouble { Size = new Size(50, 40) })
            using (CandidateFormDouble twoD = new CandidateFormDouble { Size = new Size(60, 60) })
            using (CandidateFormDouble notify = new CandidateFormDouble { Size = new Size(80, 30) })
            {
                // Each form must be registered before its Request is called, or nothing places it.
                manager.RegisterOneDCandidateForm(oneD);
                manager.RegisterTwoDCandidateForm(twoD);
                manager.RegisterCompositionForm(composition);
                manager.RegisterNotifyForm(notify);

                // No saved place: 20% in from the left, 10% of the height above the bottom.
                composition.Request(Point.Empty, new OtherArgs(false));
                // Worked example: for a 1920×1040 area at 0,0, the 20-high composition window goes
                // to (384, 1040 − 20 − 104) = (384, 916).
                Point expected = new Point(area.Left + (int)(area.Width * 0.2), area.Bottom - 20 - (int)(area.Height * 0.1));
                Assert.Equal(expected, composition.Location);
                // The 1-D window follows, under the composition window's left edge.
                Assert.Equal(new Point(expected.X, expected.Y + 20), oneD.Location);

                // A 2-D window that would pass the bottom flips above the caret.
                twoD.Request(new Point(100, area.Bottom - 10), new OtherArgs(false, 20));
                // The caret is 10 above the bottom, so a 60-high window below it would pass the
                // edge. It goes above instead, by its own height plus the 20 given in OtherArgs,
                // so Y = bottom − 90.
                Assert.Equal(new Point(100, area.Bottom - 10 - 60 - 20), twoD.Location);

                // With no candidate window open and no known caret, a notice goes near the top right.
                notify.Request(Point.Empty, new OtherArgs(false));
                // The notice, 80 wide, is expected to end 100 pixels left of the working area's
                // right edge.
                Assert.Equal(new Point(area.Right - 80 - 100, area.Top + 30 + 100), notify.Location);
            }

            // A stored head-button value of 7 reads back as Expand. Each changeHeadButtonStatus
            // call then flips what loadHeadButtonStatus reports.
            storage.SaveInteger("Go9StatHeadStat", 7);
            Assert.Equal(HeadButtonStatus.Expand, manager.loadHeadButtonStatus());
            manager.changeHeadButtonStatus();
            Assert.Equal(HeadButtonStatus.Shrink, manager.loadHeadButtonStatus());
            manager.changeHeadButtonStatus();
            Assert.Equal(HeadButtonStatus.Expand, manager.loadHeadButtonStatus());
        }

        [Fact]
        public void ContextActivation_MakesTheBarReturnToItsSavedPlace()
        {
            // The bar is moved away from its start place. After a context activation, the next
            // location request puts it back there rather than honouring (0,0).
            using (IMEStatusForm form = Ui.StartStatusForm(new EngineDouble(Ui.Chasew(), Ui.English())))
            {
                Point saved = form.Location;
                form.SetLocation(new Point(10, 10));
                GoingKernel.Instance.FireContextActivatedEvent();
                form.RequestSetLocation(0, 0);
                Assert.Equal(saved, form.Location);
            }
        }
    }
}
