/*
 * Acts as the single shared link between the typing engine and the UI windows. The engine calls
 * Init with its folders and settings, then reports changes through the Fire methods. These methods
 * update the state kept here (active input method, output filter, Chinese/English start mode,
 * settings) before raising the matching event to the windows. In the other direction, the windows'
 * clicks become G9Message commands sent through ClrClient, and they are dropped while ClrClient is
 * unset. It also reads the idiom list for the 2-D candidate table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using CSharpShareCode;
using GOING;
using OVPreferences;

namespace SolnoVel
{
    /// <summary>
    /// The UI layer as the typing engine sees it. The engine calls Init once, reports its state
    /// through the Fire methods, and gets the windows' commands through ClrClient.
    /// </summary>
    public class GoingKernel : IUiLayer
    {
        /// <summary>
        /// Name of the idiom list that GetIdiom2DCandidateData reads from the install folder.
        /// </summary>
        private const string CONST_IDIOMFILENAME = "Idioms.txt";
        private const int CONST_IDIOMSPERROW = 5;

        /// <summary>
        /// Created together with the class, so Instance is usable before Init, with empty settings
        /// and no UIManager.
        /// </summary>
        private static GoingKernel m_instance = new GoingKernel();

        public static GoingKernel Instance
        {
            get { return m_instance; }
        }

        private string m_installDir = "";
        /// <summary>
        /// Starts with no sections, so settings read before Init give their defaults.
        /// </summary>
        private ConfigHandler m_config = new ConfigHandler(null);
        private UIManager m_uiManager;
        private bool m_isInitialized = false;
        private VersionPolicy m_versionPolicy = new VersionPolicy();

        public event FunZhEnStateChangedEvent ZhEnStateChangedEvent;
        public event FunHalfOrFullwidthStateChangedEvent HalfOrFullwidthStateChangedEvent;
        public event FunKernelReloadedEvent KernelReloadedEvent;
        public event FunKernelInitializedEvent KernelInitializedEvent;
        public event FunActiveModuleChangedEvent ActiveModuleChangedEvent;
        public event FunInputMethodsChangedEvent InputMethodsChangedEvent;
        public event FunOutputFilterChangedEvent OutputFilterChangedEvent;
        public event FunContextActivatedEvent ContextActivatedEvent;
        public event FunTypeWordCompleteEvent WordCompleteEvent;
        public event FunTTSOnOffChangedEvent TTSOnOffChangedEvent;
        public event FunTypeDumpTestingDataEvent DumpTestingDataEvent;

        public GOImeClientClrWrapper ClrClient { get; set; }
        public IntPtr ImeWnd { get; set; }
        /// <summary>
        /// Replaced as a whole by FireInputMethodsChangedEvent; FireActiveModuleChangedEvent
        /// indexes into it.
        /// </summary>
        public List<InputMethodInfo> InputMethodInfos { get; private set; }
        public InputMethodInfo ActiveInputMethodInfo { get; private set; }
        public Point SelectedIndexOf2DCandidate { get; private set; }
        public int SelectedIndexOf1DCandidate { get; private set; }
        public G9OutputFilterId SuggestOutputFilterID { get; private set; }

        /// <summary>
        /// "Chinese" or "English": the mode the Chinese/English button starts in.
        /// </summary>
        public string initZhEnStatus = "Chinese";

        public GoingKernel()
        {
            InputMethodInfos = new List<InputMethodInfo>();
            ActiveInputMethodInfo = new InputMethodInfo("");
            // -1 means no 1-D candidate is selected; nothing in this class changes it afterwards.
            SelectedIndexOf1DCandidate = -1;
        }

        public IConfig Config
        {
            get { return m_config; }
        }

        public UIManager UIManager
        {
            get { return m_uiManager; }
        }

        public VersionPolicy VersionPolicy
        {
            get { return m_versionPolicy; }
        }

        public string SuggestedInputMethodId
        {
            // The suggestion is whatever defaultInputMethod holds in the current settings, and is
            // empty when that setting is unset.
            get { return m_config.defaultInputMethod; }
        }

        /// <summary>
        /// Replaces the settings with the engine's map and creates the UIManager, whose window
        /// places are kept under HKEY_CURRENT_USER\Software\Going32; FireContextActivatedEvent
        /// needs that UIManager, so Init must run first.
        /// </summary>
        public void Init(string installDir, string userDataDir, Dictionary<string, Dictionary<string, string>> configs)
        {
            m_installDir = installDir;
            m_config = new ConfigHandler(configs);
            m_uiManager = new UIManager(new GoingScreens(), new RegistryStorage("Software\\Going32"));
            m_isInitialized = true;
        }

        public bool IsInitialized()
        {
            return m_isInitialized;
        }

        public string GetInstallDirFromKernel()
        {
            return m_installDir;
        }

        /// <summary>
        /// Bundles the engine's registration fields into a RegisterInfo for VersionPolicy; every
        /// value passes through unchanged as a string.
        /// </summary>
        public void SetRegistration(string userName, string buildDate, string productSN, string diskSerialNumber,
            string expiredDate, string isModifyDate)
        {
            RegisterInfo info = new RegisterInfo();
            info.userName = userName;
            info.buildDate = buildDate;
            info.productSN = productSN;
            info.diskSerialNumber = diskSerialNumber;
            info.expiredDate = expiredDate;
            info.isModifyDate = isModifyDate;
            m_versionPolicy.SetRegisterInfo(info);
        }

        #region Fire methods
        public void FireOutputFilterChangedEvent(G9OutputFilterId activeOutputFilterId)
        {
            // Stored before the event is raised, so listeners can already read
            // SuggestOutputFilterID.
            SuggestOutputFilterID = activeOutputFilterId;
            if (OutputFilterChangedEvent != null)
                OutputFilterChangedEvent(activeOutputFilterId);
        }

        public void FireWordCompleteEvent(string word, string pingYing)
        {
            if (WordCompleteEvent != null)
                WordCompleteEvent(word, pingYing);
        }

        public void FireDumpTestingDataEvent(Dictionary<string, string> keyValues)
        {
            if (DumpTestingDataEvent != null)
                DumpTestingDataEvent(keyValues);
        }

        public void FireZhEnStateChangedEvent(bool isChinese)
        {
            // Remembered so that a status bar created later starts in the engine's current mode.
            initZhEnStatus = isChinese ? "Chinese" : "English";
            if (ZhEnStateChangedEvent != null)
                ZhEnStateChangedEvent(isChinese);
        }

        public void FireHalfOrFullwidthStateChangedEvent(bool isFullwidthMode)
        {
            if (HalfOrFullwidthStateChangedEvent != null)
                HalfOrFullwidthStateChangedEvent(isFullwidthMode);
        }

        /// <summary>
        /// The engine has reloaded its settings: config.xml is read again and the candidate
        /// windows pick up the new look on their next show.
        /// </summary>
        public void FireKernelReloadedEvent()
        {
            // Rereads config.xml from disk, so any in-memory change that was never saved is lost,
            // and the map passed to Init is not used again.
            m_config = new ConfigHandler();
            IMECandidateFormAdapter.ReloadCandidateViewConfig();
            if (KernelReloadedEvent != null)
                KernelReloadedEvent(m_config);
        }

        public void FireKernelInitializedEvent()
        {
            if (KernelInitializedEvent != null)
                KernelInitializedEvent();
        }

        /// <summary>
        /// Listeners hear of the new list only when it differs from the old one.
        /// </summary>
        public void FireInputMethodsChangedEvent(List<InputMethodInfo> newInputMethods)
        {
            // Missing values are filled in first, so both the comparison and the listeners see
            // complete entries.
            foreach (InputMethodInfo info in newInputMethods)
                info.FillInMissingValues();

            bool isChanged = InputMethodInfo.needToUpdate(InputMethodInfos, newInputMethods);
            // The new list is kept even when it is unchanged, so FireActiveModuleChangedEvent
            // always indexes into the latest list.
            InputMethodInfos = newInputMethods;
            if (isChanged && InputMethodsChangedEvent != null)
                InputMethodsChangedEvent(newInputMethods);
        }

        /// <summary>
        /// activeModuleId is an index into InputMethodInfos.
        /// </summary>
        public void FireActiveModuleChangedEvent(int activeModuleId)
        {
            // activeModuleId must lie between 0 and InputMethodInfos.Count - 1; otherwise the list
            // indexer throws and no event is raised.
            ActiveInputMethodInfo = InputMethodInfos[activeModuleId];
            if (ActiveModuleChangedEvent != null)
                ActiveModuleChangedEvent(activeModuleId);
        }

        public void FireContextActivatedEvent()
        {
            // Requires Init to have run first, because the UIManager is created there.
            m_uiManager.Activate();
            if (ContextActivatedEvent != null)
                ContextActivatedEvent(m_config);
        }

        public void FireTTSOnOffChangedEvent(bool isTTSOn)
        {
            if (TTSOnOffChangedEvent != null)
                TTSOnOffChangedEvent(isTTSOn);
        }

        /// <summary>
        /// Keeps the engine's Return/F9 choice in the settings the windows read.
        /// </summary>
        public void FireReplaceReturnKeyToF9ChangedEvent(bool isReplace)
        {
            // Only the in-memory setting changes; it reaches config.xml only if Save is called
            // later.
            m_config.replaceReturnKeyToF9 = isReplace;
        }
        #endregion

        #region Commands to the engine
        private void SendToEngine(G9Message message, int param1, int param2)
        {
            // Without a client, the command is dropped without error, so a click before the engine
            // connects does nothing.
            if (ClrClient != null)
                ClrClient.ServerCommandByG9Message(message, param1, param2);
        }

        public void Reload()
        {
            SendToEngine(G9Message.G9ReloadConfig, 0, 0);
        }

        public void ToggleChineseOrEnglishMode()
        {
            SendToEngine(G9Message.G9ChineseOrEnglishModeByMouse, 0, 0);
        }

        public void ChangeHalforWidthMode()
        {
            SendToEngine(G9Message.G9ChangeHalforWidthModeByMouse, 0, 0);
        }

        public void ShowSymbolForm()
        {
            SendToEngine(G9Message.G9ShowSymbolFormByMouse, 0, 0);
        }

        public void TurnOnAcronymMode()
        {
            SendToEngine(G9Message.G9EnableAcronymModeByMouse, 0, 0);
        }

        public void TurnOnSubseqMode()
        {
            SendToEngine(G9Message.G9EnableSubseqModeByMouse, 0, 0);
        }

        public void TurnOnPhraseMode()
        {
            SendToEngine(G9Message.G9EnablePhraseModeByMouse, 0, 0);
        }

        /// <summary>
        /// A click at (x, y) in the 2-D table: the point is kept for SelectedIndexOf2DCandidate and
        /// sent on to the engine, which knows what lies there.
        /// </summary>
        public void Candidate2DSelect(int x, int y)
        {
            // Stored before sending, so the point can be read back even when no client is
            // connected to receive the command.
            SelectedIndexOf2DCandidate = new Point(x, y);
            SendToEngine(G9Message.G9TwoDCandidateSelectedByMouse, x, y);
        }
        #endregion

        /// <summary>
        /// Idioms holding the keyword, from the idiom list in the install folder (UTF-8, one a
        /// line), five to a row. An unknown keyword gives no rows.
        /// </summary>
        public List<List<string>> GetIdiom2DCandidateData(string keyword)
        {
            List<List<string>> rows = new List<List<string>>();
            // Reads the whole file on every call; the keyword may match anywhere in a line and is
            // compared by ordinal character codes, and blank lines are skipped.
            foreach (string line in File.ReadAllLines(Path.Combine(m_installDir, CONST_IDIOMFILENAME), Encoding.UTF8))
            {
                string idiom = line.Trim();
                if (idiom == "" || idiom.IndexOf(keyword, StringComparison.Ordinal) < 0)
                    continue;
                // A new row starts when there is none yet or the last one is full, so seven
                // matches give rows of 5 and 2.
                if (rows.Count == 0 || rows[rows.Count - 1].Count == CONST_IDIOMSPERROW)
                    rows.Add(new List<string>());
                rows[rows.Count - 1].Add(idiom);
            }
            return rows;
        }
    }
}
