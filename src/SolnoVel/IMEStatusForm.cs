/*
 * Builds and runs the input-method status bar: a draggable head panel followed by a row of mode
 * buttons (Chinese/English, half/full width, input method, symbols, tools, express typing) and the
 * context menus behind them. After construction, Initialize must run once: it resolves install
 * paths, builds the controls, applies the skin, fills the menus, subscribes to GoingKernel events
 * and registers the form with the kernel's UI manager. Kernel events drive the rest: mode changes
 * update button modes, and a kernel reload rebuilds the skip list, reapplies the skin if its name
 * changed, refreshes menu labels and re-lays out the buttons through ResizeAll. Menu actions write
 * settings through OVPreferences.ConfigHandler, call GoingKernel.Reload, or start helper programs
 * from the install directory and reload the kernel again when they exit. Most UI work is routed
 * through SyncInvokeUIMethod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using Microsoft.Win32;
using GOING;
using Go9Resources;
using System.Threading;
using SolnoVel.GOWidgets;
using XmlConfigHandlerFactory;
using OVPreferences;
using CSharpShareCode;

namespace SolnoVel
{
    /// <summary>
    /// Status bar form; it also implements ISpeaker, whose RequestSetLocation forwards a position
    /// request and whose Speak has an empty body.
    /// </summary>
    public class IMEStatusForm : GOWForm, ISpeaker
    {
        #region Control Member Variables

        private const string CONST_STATUSITEMONOFF = "statusItemOnOff";
        private const string CONST_ERRORLOGFILENAME = "log.txt";
        private const string CONST_CAPSLOCKSWITCH = "capslockSwitch";
        private const bool CONST_CAPSLOCKSWITCH_DEFAULTVALUE = false;

        /// <summary>
        /// Font sizes for the four size levels, from largest (level zero, 32) to smallest (level
        /// three, 16). Of these constants, only the _COMP values are read in this class; each size
        /// menu item writes its _COMP value to both the composition and the candidate font size.
        /// </summary>
        private const int SIZE_LEVEL_ZERO_COMP = 32;
        private const int SIZE_LEVEL_ZERO_CAND = 32;
        private const int SIZE_LEVEL_ZERO_CALC = 32;
        private const int SIZE_LEVEL_ONE_COMP = 24;
        private const int SIZE_LEVEL_ONE_CAND = 24;
        private const int SIZE_LEVEL_ONE_CALC = 24;
        private const int SIZE_LEVEL_TWO_COMP = 20;
        private const int SIZE_LEVEL_TWO_CAND = 20;
        private const int SIZE_LEVEL_TWO_CALC = 20;
        private const int SIZE_LEVEL_THREE_COMP = 16;
        private const int SIZE_LEVEL_THREE_CAND = 16;
        private const int SIZE_LEVEL_THREE_CALC = 16;

        #region Member Variables
        /// <summary>
        /// Lock objects shared by every instance of the form because they are static.
        /// </summary>
        private static object m_objCtrlImageListLock = new object();
        private static object m_objGlobalSettingLock = new object();

        private GOWPanel m_pnHead;
        /// <summary>
        /// Offset from the mouse to the form's top-left corner, captured on mouse down and added to
        /// the mouse position while dragging.
        /// </summary>
        private Point mouseOffset;
        /// <summary>
        /// Set on a left mouse down and cleared on the matching mouse up; MouseMove only requests a
        /// new location while it is true.
        /// </summary>
        private bool isMouseDown = false;

        private GOWPanel m_pnBody;
        private GOWButton m_btLogo;
        private GOWButton m_btInputMethodType;
        private GOWButton m_btZhEn;
        private GOWButton m_btPref;
        private GOWButton m_btSymbol;
        private GOWButton m_btShortCode;
        private GOWButton m_btHalfOrFullwidth;

        /// <summary>
        /// Pairs two images with a text, one image for the hovered state and one for the normal
        /// state.
        /// </summary>
        private class DisplayInfoForButton
        {
            public Image ImageForMouseMove;
            public Image ImageForMouseLeave;
            public string Text;
            public DisplayInfoForButton(Image imageForMouseLeave, Image imageForMouseMove, string text)
            {
                ImageForMouseMove = imageForMouseMove;
                ImageForMouseLeave = imageForMouseLeave;
                Text = text;
            }
        }

        /// <summary>
        /// m_cmModule lists the input methods and is rebuilt on every open; m_cmUtil is the tools
        /// menu; m_cmExpressType holds the express typing modes.
        /// </summary>
        private ContextMenu m_cmModule;
        private ContextMenu m_cmUtil;
        private ContextMenu m_cmExpressType;
        /// <summary>
        /// These menu items are static, so they are shared by all instances and each creator method
        /// overwrites them; the label refresh methods need the creators to have run first.
        /// </summary>
        private static MenuItem m_compBGBasicColor;
        private static MenuItem m_compBGProColor;
        private static MenuItem m_tsmiCompSizeLevel_Zero;
        private static MenuItem m_tsmiCompSizeLevel_One;
        private static MenuItem m_tsmiCompSizeLevel_Two;
        private static MenuItem m_tsmiCompSizeLevel_Three;

        /// <summary>
        /// Kept so changeReplaceReturnToF9Status can relabel the item after the setting toggles.
        /// </summary>
        private static MenuItem replaceReturnToF9Menu;
        /// <summary>
        /// Status items returned by GetStatusItemOnOff; refreshed on each ResizeAll.
        /// </summary>
        private List<Go9Resources.IconProvider.StatusItem> m_StatusItemOnOffList;
        /// <summary>
        /// Preferences process; held so its Exited handler can reload the kernel and dispose it.
        /// </summary>
        private Process m_PreferencePaneProcess;
        private ToolTip toolTip1;

        private G9OutputFilterId m_activeOutputFilterId;
        private string m_activeOutputFilterIStruct;
        /// <summary>
        /// Identifiers of input methods left out of the input method menu; merged from three config
        /// keys by CreateInputMethodSkipInfo.
        /// </summary>
        private Set<string> m_inputMethodSkipList;
        /// <summary>
        /// Maps each menu item's exact text to its input method, so a click can be resolved from
        /// the clicked item's Text.
        /// </summary>
        private Dictionary<string, InputMethodInfo> m_inputMethodDisplayNameMapping;

        private string m_going9InstallDir;
        private string m_baseDir;
        private string m_moduleDir;
        private string m_searchTypingBrowseApp;
        private string m_monitorBrowseApp;
        private string m_learningTxt;
        private string m_going9ProductUpdateApp;

        // InputMethodInfo list
        private List<InputMethodInfo> m_inputMethods;

        /// <summary>
        /// Name of the skin last applied; KernelReloadedEvent compares it with the configured name
        /// and reapplies the skin only when they differ.
        /// </summary>
        private static string m_currentSkinName = "";
        private static object m_currentSkinNameLock = new object();

        /// <summary>
        /// Static, so the one-time step in OneTimeProcess happens once per process, not once per
        /// form.
        /// </summary>
        private static bool m_isRunFirstTime = true;

        #endregion
        #endregion // Control Member Variables

        #region Control Components

        GoingKernel m_goingKernel;
        System.ComponentModel.IContainer components = null;


        #endregion // Control Components

        #region Control Initialization
        /// <summary>
        /// Creates the controls and context menus and wires their handlers; the positions set here
        /// are replaced by ResizeAll, which hides every button and lays out only the ones the
        /// active input method needs. Right-clicking a button that has a ContextMenu assigned
        /// (input method, tools, express typing) shows that menu through the standard WinForms
        /// behavior.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_cmModule = new System.Windows.Forms.ContextMenu();
            this.m_cmModule.Collapse += new System.EventHandler(this.ContextMenuStrip_MouseLeave);
            this.m_cmUtil = new System.Windows.Forms.ContextMenu();
            this.m_cmExpressType = new System.Windows.Forms.ContextMenu();
            this.m_pnBody = new SolnoVel.GOWidgets.GOWPanel(this.components);
            this.m_btZhEn = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btHalfOrFullwidth = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btInputMethodType = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btSymbol = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btPref = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btShortCode = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_btLogo = new SolnoVel.GOWidgets.GOWButton(this.components);
            this.m_pnHead = new SolnoVel.GOWidgets.GOWPanel(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_pnBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_pnBody
            // 
            this.m_pnBody.AutoSize = true;
            this.m_pnBody.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_pnBody.BackColor = System.Drawing.Color.Transparent;
            this.m_pnBody.CausesValidation = false;
            this.m_pnBody.Controls.Add(this.m_btZhEn);
            this.m_pnBody.Controls.Add(this.m_btHalfOrFullwidth);
            this.m_pnBody.Controls.Add(this.m_btInputMethodType);
            this.m_pnBody.Controls.Add(this.m_btSymbol);
            this.m_pnBody.Controls.Add(this.m_btPref);
            this.m_pnBody.Controls.Add(this.m_btShortCode);
            this.m_pnBody.Location = new System.Drawing.Point(8, 0);
            this.m_pnBody.Margin = new System.Windows.Forms.Padding(0);
            this.m_pnBody.Name = "m_pnBody";
            this.m_pnBody.Size = new System.Drawing.Size(308, 26);
            this.m_pnBody.TabIndex = 0;
            // 
            // m_btZhEn
            // 
            this.m_btZhEn.BackColor = System.Drawing.Color.Transparent;
            this.m_btZhEn.FlatAppearance.BorderSize = 0;
            this.m_btZhEn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btZhEn.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btZhEn.Location = new System.Drawing.Point(70, -1);
            this.m_btZhEn.Margin = new System.Windows.Forms.Padding(0);
            this.m_btZhEn.Mode = "Unknown";
            this.m_btZhEn.Name = "m_btZhEn";
            this.m_btZhEn.Size = new System.Drawing.Size(27, 27);
            this.m_btZhEn.TabIndex = 0;
            this.m_btZhEn.UseVisualStyleBackColor = false;
            this.m_btZhEn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonZhEn_MouseUp);
            // 
            // m_btHalfOrFullwidth
            // 
            this.m_btHalfOrFullwidth.BackColor = System.Drawing.Color.Transparent;
            this.m_btHalfOrFullwidth.FlatAppearance.BorderSize = 0;
            this.m_btHalfOrFullwidth.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btHalfOrFullwidth.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btHalfOrFullwidth.Location = new System.Drawing.Point(245, -1);
            this.m_btHalfOrFullwidth.Margin = new System.Windows.Forms.Padding(0);
            this.m_btHalfOrFullwidth.Mode = "Unknown";
            this.m_btHalfOrFullwidth.Name = "m_btHalfOrFullwidth";
            this.m_btHalfOrFullwidth.Size = new System.Drawing.Size(27, 27);
            this.m_btHalfOrFullwidth.TabIndex = 0;
            this.m_btHalfOrFullwidth.UseVisualStyleBackColor = false;
            this.m_btHalfOrFullwidth.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonHalfOrFullwidth_MouseUp);
            // 
            // m_btInputMethodType
            // 
            this.m_btInputMethodType.BackColor = System.Drawing.Color.Transparent;
            this.m_btInputMethodType.ContextMenu = this.m_cmModule;
            this.m_btInputMethodType.FlatAppearance.BorderSize = 0;
            this.m_btInputMethodType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btInputMethodType.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btInputMethodType.Location = new System.Drawing.Point(35, -1);
            this.m_btInputMethodType.Margin = new System.Windows.Forms.Padding(0);
            this.m_btInputMethodType.Mode = "Unknown";
            this.m_btInputMethodType.Name = "m_btInputMethodType";
            this.m_btInputMethodType.Size = new System.Drawing.Size(27, 27);
            this.m_btInputMethodType.TabIndex = 0;
            this.m_btInputMethodType.UseVisualStyleBackColor = false;
            this.m_btInputMethodType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonMenu_MouseUp);
            // 
            // m_btSymbol
            // 
            this.m_btSymbol.BackColor = System.Drawing.Color.Transparent;
            this.m_btSymbol.FlatAppearance.BorderSize = 0;
            this.m_btSymbol.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btSymbol.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btSymbol.Location = new System.Drawing.Point(105, -1);
            this.m_btSymbol.Margin = new System.Windows.Forms.Padding(0);
            this.m_btSymbol.Mode = "Unknown";
            this.m_btSymbol.Name = "m_btSymbol";
            this.m_btSymbol.Size = new System.Drawing.Size(27, 27);
            this.m_btSymbol.TabIndex = 0;
            this.m_btSymbol.UseVisualStyleBackColor = false;
            this.m_btSymbol.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonSymbol_MouseUp);
            // 
            // m_btPref
            // 
            this.m_btPref.BackColor = System.Drawing.Color.Transparent;
            this.m_btPref.ContextMenu = this.m_cmUtil;
            this.m_btPref.FlatAppearance.BorderSize = 0;
            this.m_btPref.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btPref.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btPref.Location = new System.Drawing.Point(175, -1);
            this.m_btPref.Margin = new System.Windows.Forms.Padding(0);
            this.m_btPref.Mode = "Unknown";
            this.m_btPref.Name = "m_btPref";
            this.m_btPref.Size = new System.Drawing.Size(27, 27);
            this.m_btPref.TabIndex = 0;
            this.m_btPref.UseVisualStyleBackColor = false;
            this.m_btPref.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonPref_MouseUp);
            // 
            // m_btShortCode
            // 
            this.m_btShortCode.BackColor = System.Drawing.Color.Transparent;
            this.m_btShortCode.ContextMenu = this.m_cmExpressType;
            this.m_btShortCode.FlatAppearance.BorderSize = 0;
            this.m_btShortCode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btShortCode.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btShortCode.Location = new System.Drawing.Point(210, -1);
            this.m_btShortCode.Margin = new System.Windows.Forms.Padding(0);
            this.m_btShortCode.Mode = "Unknown";
            this.m_btShortCode.Name = "m_btShortCode";
            this.m_btShortCode.Size = new System.Drawing.Size(27, 27);
            this.m_btShortCode.TabIndex = 0;
            this.m_btShortCode.UseVisualStyleBackColor = false;
            this.m_btShortCode.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonShortCode_MouseUp);
            // 
            // m_btLogo
            // 
            this.m_btLogo.BackColor = System.Drawing.Color.Transparent;
            this.m_btLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_btLogo.FlatAppearance.BorderSize = 0;
            this.m_btLogo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_btLogo.Font = new System.Drawing.Font("MS PGothic", 12F);
            this.m_btLogo.ForeColor = System.Drawing.SystemColors.WindowText;
            this.m_btLogo.Location = new System.Drawing.Point(0, 0);
            this.m_btLogo.Margin = new System.Windows.Forms.Padding(0);
            this.m_btLogo.Mode = "Unknown";
            this.m_btLogo.Name = "m_btLogo";
            this.m_btLogo.Size = new System.Drawing.Size(27, 27);
            this.m_btLogo.TabIndex = 0;
            this.m_btLogo.UseVisualStyleBackColor = false;
            // 
            // m_pnHead
            // 
            this.m_pnHead.BackColor = System.Drawing.Color.Transparent;
            this.m_pnHead.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.m_pnHead.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.m_pnHead.Location = new System.Drawing.Point(0, 0);
            this.m_pnHead.Margin = new System.Windows.Forms.Padding(0);
            this.m_pnHead.Name = "m_pnHead";
            this.m_pnHead.Size = new System.Drawing.Size(27, 27);
            this.m_pnHead.TabIndex = 0;
            this.toolTip1.SetToolTip(this.m_pnHead, PolicyLibrary.instance().getVersionTitle);
            this.m_pnHead.MouseLeave += new System.EventHandler(this.IMEStatusForm_MouseLeave);
            this.m_pnHead.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseMove);
            this.m_pnHead.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseDown);
            this.m_pnHead.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseUp);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // IMEStatusForm
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(335, 27);
            this.ControlBox = false;
            this.Controls.Add(this.m_pnHead);
            this.Controls.Add(this.m_pnBody);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.MaximizeBox = false;
            this.Name = "IMEStatusForm";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.IMEStatusForm_MouseMove);
            this.m_pnBody.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion // Control Initialization

        #region Members
        /// <summary>
        /// Uses the kernel singleton; Initialize must still be called before the form is usable.
        /// </summary>
        public IMEStatusForm()
            : this(GoingKernel.Instance)
        {
        }

        /// <summary>
        /// Form location at mouse down; MouseUp compares against it to tell a click from a drag.
        /// </summary>
        Point m_pOrgStatusFormLocation = new Point();
        /// <summary>
        /// Only stores the kernel; the controls are built later by Initialize.
        /// </summary>
        public IMEStatusForm(GoingKernel goingKernel) {
            m_goingKernel = goingKernel;
        }

        /// <summary>
        /// Sets up the form once. The call order matters: InitializeComponent must run before the
        /// test-dump and skin calls touch the controls, SetMenuUtilString must create the static
        /// menu items before their labels can be refreshed, and InitExpressTypeMenuItems must add
        /// the item named "Phrase" before any ResizeAll looks it up. Any exception is written to
        /// the error log and swallowed, so a failure leaves the form partly set up with no
        /// exception reaching the caller.
        /// </summary>
        public void Initialize() {
            m_going9InstallDir = m_goingKernel.GetInstallDirFromKernel();
            m_baseDir = m_going9InstallDir;
            // Every helper executable and the Modules folder are resolved against the kernel's
            // install directory.
            m_moduleDir = Path.Combine(m_baseDir, "Modules");
            m_searchTypingBrowseApp = Path.Combine(m_going9InstallDir, "GOPAD.exe");
            m_monitorBrowseApp = Path.Combine(m_going9InstallDir, "MonitorGoingStatus.exe");
            // The learning file lives under the per-user application data folder, not the install
            // directory.
            m_learningTxt = Path.Combine(Go9Folder.GetAppDataGoing32Dir(), "learning.txt");
            m_going9ProductUpdateApp = Path.Combine(m_going9InstallDir, "Chasew_ProductUpdateCaller.exe");

            try {
                CreateInputMethodSkipInfo();

                InitializeComponent();

                // Registers the form and each control under a fixed key for the testing-data dump.
                EnableDumpingTestingData("statusWindow");
                m_btInputMethodType.EnableDumpingTestingData("clientAreaOfCurrentIME");
                m_btZhEn.EnableDumpingTestingData("clientAreaOfButtonChiEn");
                m_btSymbol.EnableDumpingTestingData("clientAreaOfButtonSymbol");
                m_btPref.EnableDumpingTestingData("clientAreaOfButtonPref");
                m_btShortCode.EnableDumpingTestingData("clientAreaOfButtonShortCode");
                m_btHalfOrFullwidth.EnableDumpingTestingData("clientAreaOfButtonEngFuHa");
                m_pnHead.EnableDumpingTestingData("clientAreaOfPanelHead");
                
                m_discardDelayedMethod = true;

                ApplySkinStyle();
                // Recorded after the skin is applied, so the first reload only reapplies the skin
                // if the configured name changes afterward.
                m_currentSkinName = GetXmlConfSkinName();

                SetMenuUtilString();
                
                InitExpressTypeMenuItems();

                // From here on the form reacts to kernel state changes; the handlers marshal their
                // work through SyncInvokeUIMethod.
                m_goingKernel.ZhEnStateChangedEvent += new FunZhEnStateChangedEvent(GoingKernel_ZhEnStateChangedEvent);
                m_goingKernel.HalfOrFullwidthStateChangedEvent += new FunHalfOrFullwidthStateChangedEvent(GoingKernel_HalfOrFullwidthStateChangedEvent);
                m_goingKernel.KernelReloadedEvent += new FunKernelReloadedEvent(GoingKernel_KernelReloadedEvent);
                m_goingKernel.KernelInitializedEvent += new FunKernelInitializedEvent(GoingKernel_KernelInitializedEvent);
                m_goingKernel.ActiveModuleChangedEvent += new FunActiveModuleChangedEvent(GoingKernel_ActiveModuleChangedEvent);
                // Takes the current input method list once by hand so the input method menu has
                // data before any reload.
                GoingKernel_InputMethodsChangedEvent(m_goingKernel.InputMethodInfos);

                m_goingKernel.UIManager.RegisterStatusForm(this);
            }
            catch (Exception exp) {
                FileLogController.WriteToErrLog("IMEStatusForm()", exp);
            }
        }

        /// <summary>
        /// Rebuilds the skip list from scratch: the first config set replaces the field, and the
        /// other two are appended to it. Each key defaults to an empty string when missing.
        /// </summary>
        private void CreateInputMethodSkipInfo() {
            // 1. input method list
            m_inputMethodSkipList = m_goingKernel.Config.GetStringSet(ModuleNames.GlobalSetting, "InputMethodNextBPMFSkipList", "");
            m_inputMethodSkipList.AddRange(m_goingKernel.Config.GetStringSet(ModuleNames.GlobalSetting, "InputMethodNextRadicalBasedSkipList", ""));
            m_inputMethodSkipList.AddRange(m_goingKernel.Config.GetStringSet(ModuleNames.GlobalSetting, "InputMethodNextPinyinSkipList", ""));
        }

        public void SetGOImeClientClrWrapper(GOImeClientClrWrapper clrClient) {
            m_goingKernel.ClrClient = clrClient;
        }

        /// <summary>
        /// Stores the list as given; buttonMenu_MouseUp reads it each time it builds the menu.
        /// </summary>
        private void GoingKernel_InputMethodsChangedEvent(List<InputMethodInfo> inputMethods) {
            m_inputMethods = inputMethods;
        }

   
        /// <summary>
        /// True only when a ContextMenuStrip is assigned to the tools button and currently visible.
        /// </summary>
        public bool IsStatusMenuVisible() {
            return m_btPref.ContextMenuStrip != null && m_btPref.ContextMenuStrip.Visible;
        }

        /// <summary>
        /// Hide all status related menus.
        /// </summary>
        public void HideStatusMenus() {
            // Hides the tools button's ContextMenuStrip if one is assigned; nothing else is hidden
            // here.
            SyncInvokeUIMethod("HideStatusMenus", delegate() {
                
                if (m_btPref.ContextMenuStrip != null) m_btPref.ContextMenuStrip.Hide();

            });
        }
        
        /// <summary>
        /// Wired to the input method menu's Collapse event; it re-enables the tooltip that
        /// buttonZhEn_MouseUp turns off before showing that menu.
        /// </summary>
        private void ContextMenuStrip_MouseLeave(object sender, EventArgs e) {
            ChangeStatusBarTipStatus(true);
            HideStatusMenus();
        }
       
        /// <summary>
        /// Returns false at once when the list is missing or empty; otherwise matches the method's
        /// Identifier against the list.
        /// </summary>
        public bool checkInInputMethodSkipList(InputMethodInfo imInfo) {
            if (m_inputMethodSkipList == null || m_inputMethodSkipList.Count == 0) { // speed up!
                return false;
            }
            return m_inputMethodSkipList.Exists(imInfo.Identifier);
        }

        /// <summary>
        /// Uses activeModuleId as an index into the kernel's InputMethodInfos. Identifiers in the
        /// case list become the input method button's mode as they are; any other identifier maps
        /// to "default". The buttons are then re-laid out, since English methods show fewer of
        /// them.
        /// </summary>
        private void GoingKernel_ActiveModuleChangedEvent(int activeModuleId) {
            string modeIdentifier = m_goingKernel.InputMethodInfos[activeModuleId].Identifier;
            switch (modeIdentifier) {
                case "OVIMTobacco-bpmf_punctuation":
                case "OVIMTobacco-hsu":
                case "OVIMTobacco-pinyin_gcin":
                case "OVIMTobacco-tongyong_gcin":
                case "OVIMTobacco-eten":
                case "OVIMTobacco-eten26":
                case "OVIMTobacco-cj":
                case "OVIMTobacco-simplex":
                case "OVIMSearchTyping":
                case "OVIMEnglish":
                    m_btInputMethodType.Mode = modeIdentifier;
                    break;
                default:
                    m_btInputMethodType.Mode = "default";
                    break;
            }
            ResizeAll();
        }

        private void ChangeStatusBarTipStatus(bool status) {
            this.toolTip1.Active = status;
        }

        /// <summary>
        /// Reads skinName from the appearance settings, with LightBlue as the default. A name that
        /// is not in Skin.AvailableSkinNames, or the literal name "Default", also yields LightBlue;
        /// for example "Default" gives "LightBlue", while an available name such as the configured
        /// one is returned unchanged.
        /// </summary>
        private string GetXmlConfSkinName() {
            string skinName = m_goingKernel.Config.GetValue(ModuleNames.AppearanceSetting, "skinName", GetDefaultSkinName());
            
            // Patch the Default skin
           if (Skin.AvailableSkinNames.IndexOf(skinName) == -1) {
                return GetDefaultSkinName();
            }

            return (skinName == "Default") ? GetDefaultSkinName() : skinName;
        }

        private List<Go9Resources.IconProvider.StatusItem> GetStatusItemOnOff() {
            return Go9Resources.IconProvider.GetStatusItemList("0,1,2,4,8");
        }

        /// <summary>
        /// Re-lays out the bar on the UI thread with layout suspended and always resumed in the
        /// finally block. The Phrase menu entry is adjusted first. Next, the buttons to show are
        /// chosen in the order of the status item list: for an English input method the
        /// Chinese/English, half/full width and symbol buttons are skipped, and the short code
        /// button appears only when the method enables its icon. All buttons are then hidden and
        /// moved to the origin, so any button not chosen stays hidden, and ArrangeButtons shows and
        /// places the chosen ones.
        /// </summary>
        private void ResizeAll() {
            SyncInvokeUIMethod("ResizeAll", delegate() {
                try {
                    SuspendLayout();
                    AdjustExpressTypeMenuItems();

                    m_StatusItemOnOffList = GetStatusItemOnOff();
                    List<Control> buttons = new List<Control>();
                    foreach (Go9Resources.IconProvider.StatusItem item in m_StatusItemOnOffList) {
                        switch (item) {
                            case Go9Resources.IconProvider.StatusItem.ZHEN:
                                if (m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod) continue;
                                buttons.Add(m_btZhEn);
                                break;
                            case Go9Resources.IconProvider.StatusItem.HALF_OR_FULL:
                                if (m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod) continue;
                                buttons.Add(m_btHalfOrFullwidth);
                                break;
                            case Go9Resources.IconProvider.StatusItem.INPUTMETHODTYPE:
                                buttons.Add(m_btInputMethodType);
                                break;
                            case Go9Resources.IconProvider.StatusItem.SYMBOL:
                                if (m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod) continue;
                                buttons.Add(m_btSymbol);
                                break;
                            case Go9Resources.IconProvider.StatusItem.PREF:
                                buttons.Add(m_btPref);
                                break;
                            case Go9Resources.IconProvider.StatusItem.SHORTCODE:
                                if (!m_goingKernel.ActiveInputMethodInfo.EnableShortCodeIcon) continue;
                                buttons.Add(m_btShortCode);
                                break;
                            
                        }
                    }

                    m_btZhEn.Visible = m_btHalfOrFullwidth.Visible = m_btInputMethodType.Visible = m_btSymbol.Visible = m_btPref.Visible = m_btShortCode.Visible = false;
                    m_btZhEn.Location = m_btHalfOrFullwidth.Location = m_btInputMethodType.Location = m_btSymbol.Location = m_btPref.Location = m_btShortCode.Location = m_pnHead.Location = m_pnBody.Location = new Point(0, 0);

                    ArrangeButtons(buttons);
                    // The head image follows the language mode; the Chinese/English tooltip is
                    // only set in the Chinese branch.
                    if (m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod) {
                        m_pnHead.BackgroundImage = GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_EnglishMode);
                    } else {
                        m_pnHead.BackgroundImage = GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseMode);
                        this.toolTip1.SetToolTip(m_btZhEn, "中英切換   Caps Lock");
                    }

                }
                finally {
                    ResumeLayout();
                }
            });
        }

        /// <summary>
        /// Shows the Phrase item unless the active input method is English. It looks the item up by
        /// the name given in InitExpressTypeMenuItems.
        /// </summary>
        private void AdjustExpressTypeMenuItems() {
            MenuItem phraseItem = m_cmExpressType.MenuItems["Phrase"];
            if (m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod) {
                phraseItem.Visible = false;
            } else {
                phraseItem.Visible = true;
            }
        }


        /// <summary>
        /// Places the buttons left to right after the head panel, each one pixel left of the
        /// previous right edge and one pixel up, so neighbors overlap by one pixel. For example,
        /// with a 27-pixel head and 27-pixel buttons the first button goes to x 26 (right edge 53)
        /// and the second to x 52. Every placed button and the body panel are set 28 pixels high.
        /// </summary>
        private void ArrangeButtons(List<Control> buttons) {
            int offsetX = m_pnHead.Width;
            foreach (Control button in buttons) {
                button.Visible = true;
                button.Location = new Point(offsetX-1, -1);
                button.Height = 28;
                offsetX = button.Right;
            }

            m_pnBody.Height = 28;

            m_btShortCode.Padding = new Padding(1, 0, 0, 0);
            m_btInputMethodType.Padding = new Padding(0, 0, 1, 0);
        }

        /// <summary>
        /// Returns "handle,x,y,width,height,visible", with x and y being the button's top-left
        /// corner in screen coordinates.
        /// </summary>
        private string GetButtonDumpInfo(ref GOWButton ref_bt) {
            Point bPoint = ref_bt.PointToScreen(new Point(0, 0));
            return string.Format("{0},{1},{2},{3},{4},{5}", ref_bt.Handle, bPoint.X, bPoint.Y, ref_bt.Width, ref_bt.Height, ref_bt.Visible);
        }

        #region Size Calculate
        /// <summary>
        /// Measures one Chinese character in PMingLiU at the given point size and returns how many
        /// of them fit across the primary screen, capped at 16. For example, a 1920-pixel screen
        /// with a 40-pixel glyph gives 48, which is capped to 16; a 1024-pixel screen with an
        /// 80-pixel glyph gives 12.
        /// </summary>
        private int CalculateMaxBufferLength(int fontSize) {
            Graphics g = CreateGraphics();

            string chineseText = "測";
            Font font = new Font("PMingLiU", fontSize, GraphicsUnit.Point);
            // calculate the text size with the given text
            Size proposedSize = new Size(Math.Abs(fontSize) * chineseText.Length, Math.Abs(fontSize));
            TextFormatFlags flags = TextFormatFlags.Default;
            Size textSize = TextRenderer.MeasureText(g, chineseText, font, proposedSize, flags);
            int maxBufferLength = Screen.PrimaryScreen.Bounds.Width / textSize.Width;

            if (maxBufferLength > 16) {
                return 16;
            }

            return maxBufferLength;
        }
        #endregion // Size Calculate

        #endregion // Members

        #region Plug-In Feature

        #region Setting Menu
        /// <summary>
        /// Fills the tools menu in display order: window size submenu, window color submenu,
        /// dictionary editor entries, personal pack import and export, online update, an optional
        /// monitor entry and the Return/F9 toggle. The size and color items are created before
        /// their labels are refreshed, because the refresh methods write to the static fields the
        /// creators set.
        /// </summary>
        private void SetMenuUtilString() {
            MenuItem editDicItem = new MenuItem("(&I) 輸入視窗");
            editDicItem.MenuItems.Add(creatToolStripMenu_CompSizeLevel_Zero());
            editDicItem.MenuItems.Add(creatToolStripMenu_CompSizeLevel_One());
            editDicItem.MenuItems.Add(creatToolStripMenu_CompSizeLevel_Two());
            editDicItem.MenuItems.Add(creatToolStripMenu_CompSizeLevel_Three());
            this.m_cmUtil.MenuItems.Add(editDicItem);

            MenuItem editCandidateAreaItem = new MenuItem("(&B) 輸入視窗顏色");
            editCandidateAreaItem.MenuItems.Add(createCompBGBasicColor());
            editCandidateAreaItem.MenuItems.Add(createCompBGProColor());
            this.m_cmUtil.MenuItems.Add(editCandidateAreaItem);
            changeCompSizeLevelStatus();
            changeCompBGStatus();
            // The dictionary editor takes "0" or "1" as its first argument; the personal pack
            // actions add a second word after "0".
            this.m_cmUtil.MenuItems.Add("(&D) 詞庫編輯", (object sender, EventArgs e) => {
                OpenGoing9DicEditor("0");
            });
            this.m_cmUtil.MenuItems.Add("(&R) 略語庫編輯", (object sender, EventArgs e) => {
                OpenGoing9DicEditor("1");
            });
            this.m_cmUtil.MenuItems.Add("匯入隨身包\tCtrl+Alt+I", (object sender, EventArgs e) => {
                OpenGoing9DicEditor("0 ImportPersonalPack");
            });
            this.m_cmUtil.MenuItems.Add("匯出隨身包\tCtrl+Alt+O", (object sender, EventArgs e) => {
                OpenGoing9DicEditor("0 ExportPersonalPack");
			});

            this.m_cmUtil.MenuItems.Add("線上更新", (object sender, EventArgs e) => {
                RunProductUpdate(m_going9ProductUpdateApp, true);
            });           

           // The monitor entry is added only when its executable exists at menu build time.
           if (File.Exists(m_monitorBrowseApp)) {
               this.m_cmUtil.MenuItems.Add("MonitorStatus", (object sender, EventArgs e) => { OpenMonitorStatus(); });
            }

            // Toggles the Return-to-F9 setting, saves it, reloads the kernel, then refreshes this
            // item's label and the size and color labels directly.
            replaceReturnToF9Menu = this.m_cmUtil.MenuItems.Add(getReplaceReturnToF9Text(), (object sender, EventArgs e) => {
			    OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();
                if (configHandler.replaceReturnKeyToF9 == true)
                {
					configHandler.replaceReturnKeyToF9 = false;
				} else {
					 configHandler.replaceReturnKeyToF9 = true;
                }
                configHandler.Save();
                m_goingKernel.Reload();
				changeReplaceReturnToF9Status();
                changeCompSizeLevelStatus();
			    changeCompBGStatus();
			  
            });
        }
        
        #region CandidateWindow 
        /// <summary>
        /// Creates the basic color item; its click turns off the custom composition background,
        /// sets the candidate color to Blue, saves and reloads the kernel. The selected marker is
        /// applied later by changeCompBGStatus.
        /// </summary>
        public MenuItem createCompBGBasicColor() {
            m_compBGBasicColor = new MenuItem("基本配色", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompBackgroundColorDiabled = true;
                configHandler.candidateColor = UtilFuncs.CandidateDisplayColor.Blue.ToString();
                configHandler.Save();
                m_goingKernel.Reload();
            });
            return m_compBGBasicColor;
        }
        /// <summary>
        /// Counterpart of the basic item: turns the custom background back on and sets the
        /// candidate color to White before saving and reloading.
        /// </summary>
        public MenuItem createCompBGProColor() {
            m_compBGProColor = new MenuItem("追音IV配色", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompBackgroundColorDiabled = false;
                configHandler.candidateColor = UtilFuncs.CandidateDisplayColor.White.ToString();
                configHandler.Save();
                m_goingKernel.Reload();
            });
            return m_compBGProColor;
        }
        /// <summary>
        /// Each size creator follows the same pattern: the click writes one size constant to both
        /// font size settings, saves and reloads the kernel. The "(已選用)" marker is set by
        /// changeCompSizeLevelStatus, which KernelReloadedEvent calls.
        /// </summary>
        public MenuItem creatToolStripMenu_CompSizeLevel_Zero() {
            m_tsmiCompSizeLevel_Zero = new MenuItem("特大", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompDisplayFontSize = SIZE_LEVEL_ZERO_COMP;
                configHandler.customCandiDisplayFontSize = SIZE_LEVEL_ZERO_COMP;
                configHandler.Save();
                m_goingKernel.Reload();
                

            });
            return m_tsmiCompSizeLevel_Zero;
        }
        public MenuItem creatToolStripMenu_CompSizeLevel_One() {
            m_tsmiCompSizeLevel_One = new MenuItem("大", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompDisplayFontSize = SIZE_LEVEL_ONE_COMP;
                configHandler.customCandiDisplayFontSize = SIZE_LEVEL_ONE_COMP;
                configHandler.Save();
                m_goingKernel.Reload();
            });
            return m_tsmiCompSizeLevel_One;
        }
        public MenuItem creatToolStripMenu_CompSizeLevel_Two() {
            m_tsmiCompSizeLevel_Two = new MenuItem("中", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompDisplayFontSize = SIZE_LEVEL_TWO_COMP;
                configHandler.customCandiDisplayFontSize = SIZE_LEVEL_TWO_COMP;
                configHandler.Save();
                m_goingKernel.Reload();
            });
            return m_tsmiCompSizeLevel_Two;
        }
        public MenuItem creatToolStripMenu_CompSizeLevel_Three() {
            m_tsmiCompSizeLevel_Three = new MenuItem("小", (object sender, EventArgs e) => {
                OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();                                
                configHandler.customCompDisplayFontSize = SIZE_LEVEL_THREE_COMP;
                configHandler.customCandiDisplayFontSize = SIZE_LEVEL_THREE_COMP;
                configHandler.Save();
                m_goingKernel.Reload();
                
            });
            return m_tsmiCompSizeLevel_Three;
        }
        /// <summary>
        /// Resets both color labels, then appends "(已選用)" to the basic item when the GlobalSetting
        /// flag is true (and to the other item otherwise). A missing flag reads as false, which
        /// marks the second item.
        /// </summary>
        private void changeCompBGStatus() {
            bool customCompBGDiabled = this.m_goingKernel.Config.GetValue("GlobalSetting", "customCompBackgroundColorDiabled", false);

            m_compBGBasicColor.Text = "基本配色";
            m_compBGProColor.Text = "追音４配色";
            if (customCompBGDiabled == true) {
                m_compBGBasicColor.Text = m_compBGBasicColor.Text + "(已選用)";

            } else {
                m_compBGProColor.Text = m_compBGProColor.Text + "(已選用)";
            }
        }
        /// <summary>
        /// Marks the size item whose constant equals the stored composition font size. A value
        /// matching none of the four, including the 0 returned when the key is missing, marks the
        /// smallest item; for example 0 gives "小(已選用)" with the other three plain.
        /// </summary>
        private void changeCompSizeLevelStatus() {
            int CompFontSize = this.m_goingKernel.Config.GetValue("GlobalSetting", "customCompDisplayFontSize", 0);
            if (CompFontSize == SIZE_LEVEL_ZERO_COMP) {
                m_tsmiCompSizeLevel_Zero.Text = "特大(已選用)";
            } else {
                m_tsmiCompSizeLevel_Zero.Text = "特大";
            }
            if (CompFontSize == SIZE_LEVEL_ONE_COMP) {
                m_tsmiCompSizeLevel_One.Text = "大(已選用)";
            } else {
                m_tsmiCompSizeLevel_One.Text = "大";
            }
            if (CompFontSize == SIZE_LEVEL_TWO_COMP) {
                m_tsmiCompSizeLevel_Two.Text = "中(已選用)";
            } else {
                m_tsmiCompSizeLevel_Two.Text = "中";
            }
            if (CompFontSize == SIZE_LEVEL_THREE_COMP) {
                m_tsmiCompSizeLevel_Three.Text = "小(已選用)";
            } else {
                m_tsmiCompSizeLevel_Three.Text = "小";
            }
            if (CompFontSize != SIZE_LEVEL_ZERO_COMP && CompFontSize != SIZE_LEVEL_ONE_COMP && CompFontSize != SIZE_LEVEL_TWO_COMP && CompFontSize != SIZE_LEVEL_THREE_COMP) {
                m_tsmiCompSizeLevel_Three.Text = "小(已選用)";
            }
        }
        #endregion

        /// <summary>
        /// Reads the setting from a new ConfigHandler each time, so the label reflects the saved
        /// value.
        /// </summary>
        private string getReplaceReturnToF9Text() {
			OVPreferences.ConfigHandler configHandler = new OVPreferences.ConfigHandler();
            return configHandler.replaceReturnKeyToF9 ? "相容一代文采(將取代剪貼簿)" : "相容二代文采";
		}

		private void changeReplaceReturnToF9Status() {
            replaceReturnToF9Menu.Text = getReplaceReturnToF9Text();
        }
       
        #endregion

        #region Express Type Menu
        /// <summary>
        /// Each item switches the kernel into one express typing mode. The Name values are what
        /// AdjustExpressTypeMenuItems uses to find items, so renaming "Phrase" breaks that lookup.
        /// </summary>
        private void InitExpressTypeMenuItems() {
            MenuItem acronymItem = m_cmExpressType.MenuItems.Add("(&M) 記憶快打   ，。", (object sender, EventArgs e) => {
                m_goingKernel.TurnOnAcronymMode();
            });
            acronymItem.Name = "Acronym";
            MenuItem subseqItem = m_cmExpressType.MenuItems.Add("(&D) 詞庫快打   ，，", (object sender, EventArgs e) => {
                m_goingKernel.TurnOnSubseqMode();
            });
            subseqItem.Name = "Subseq";
            MenuItem phraseItem = m_cmExpressType.MenuItems.Add("(&P) 略語庫   ～", (object sender, EventArgs e) => {
                m_goingKernel.TurnOnPhraseMode();
            });
            phraseItem.Name = "Phrase";
        }
        #endregion // Express Type Menu

        #region Support Features
        /// <summary>
        /// Starts the update program with "/force" from the install directory when the file exists;
        /// the background flag does not change how it is started. A failed start returns an empty
        /// string. When the file is missing, a foreground call returns a message naming the path,
        /// while a background call returns an empty string. Other exceptions are logged and also
        /// return an empty string.
        /// </summary>
        public string RunProductUpdate(string going9ProductUpdateApp, bool InBackgroundCheck) {
            try
            {
                using (Process OpenProductUpdateCaller = new Process()) {
                    OpenProductUpdateCaller.StartInfo.FileName = going9ProductUpdateApp;
                    OpenProductUpdateCaller.StartInfo.WorkingDirectory = Go9Folder.GetGoing9InstallDir();
                    OpenProductUpdateCaller.StartInfo.Arguments = "/force";
                    if (File.Exists(going9ProductUpdateApp)) {
                        if (InBackgroundCheck) {
                            try { OpenProductUpdateCaller.Start(); } catch (Exception) { return ""; }
                        }
                        else {
                            try { OpenProductUpdateCaller.Start(); } catch (Exception) { return ""; }
                        }
                    }
                    else {
                        if (!InBackgroundCheck) {
                            return "找不到線上更新程式 " + going9ProductUpdateApp + "\r\n請重新安裝，謝謝。";
                        }
                    }
                }
            }
            catch (Exception exp) {
                FileLogController.WriteToErrLog("StatusForm.RunProductUpdate", exp);
            }
            return "";
        }

        /// <summary>
        /// Starts the preferences program, passing argv only when it is non-empty. If Start throws,
        /// nothing else happens. After the process exits, the handler reloads the kernel, then
        /// disposes the process and clears the field.
        /// </summary>
        private void OpenPreference(string argv) {
            m_PreferencePaneProcess = new Process();
            m_PreferencePaneProcess.StartInfo.FileName = Path.Combine(m_baseDir, "OVPreferences.exe");
            m_PreferencePaneProcess.StartInfo.WorkingDirectory = m_baseDir;
            if (!string.IsNullOrEmpty(argv)) {
                m_PreferencePaneProcess.StartInfo.Arguments = argv;
            }
            m_PreferencePaneProcess.EnableRaisingEvents = true;
            try {
                m_PreferencePaneProcess.Start();
            } catch (Exception) {
                return;
            }
            m_PreferencePaneProcess.Exited += (object sender, EventArgs e) => {
                m_goingKernel.Reload();
                if (m_PreferencePaneProcess != null) {
                    m_PreferencePaneProcess.Dispose();
                    m_PreferencePaneProcess = null;
                }
            };
        }

        private void OpenPreference() {
            this.OpenPreference("");
        }

        private void OpenVirtualKeyboard() {
            ExternalApplication.CallVirtualKeyboard();
		}

        private void OpenOfflineLearning() {
			ExternalApplication.CallOfflineLearning();
        }



        /// <summary>
        /// Reloads the kernel before and after the tool runs; the Exited handler is only attached
        /// when Start succeeds.
        /// </summary>
        private void OpenGoing9CINManager() {
            ReloadGoing9BeforeStartsAnExternalTool();
            Process cinProcess = new Process();
            cinProcess.StartInfo.FileName = Path.Combine(m_baseDir, "Go9CINManager.exe");
            cinProcess.StartInfo.WorkingDirectory =  m_baseDir;
            cinProcess.EnableRaisingEvents = true;
            try {
                cinProcess.Start();
            } catch (Exception) {
                return;
            }
            cinProcess.Exited += (object sender, EventArgs e) => { ReloadGoing9AfterAnExternalToolExits(cinProcess); };
        }

        /// <summary>
        /// Same flow as the CIN manager, with arg passed through to the editor, e.g. "0", "1" or "0
        /// ImportPersonalPack".
        /// </summary>
        private void OpenGoing9DicEditor(string arg) {
            ReloadGoing9BeforeStartsAnExternalTool();
            // The process object lives until the tool exits; the exit handler releases it.
            Process dicEditorProcess = new Process();
            dicEditorProcess.StartInfo.FileName = Path.Combine(m_baseDir, "Chasew4UserDicEditor.exe");
            dicEditorProcess.StartInfo.WorkingDirectory = m_baseDir;
            dicEditorProcess.StartInfo.Arguments = arg;
            dicEditorProcess.EnableRaisingEvents = true;

            try {
                dicEditorProcess.Start();
            } catch (Exception) {
                return;
            }
            dicEditorProcess.Exited += (object sender, EventArgs e) => { ReloadGoing9AfterAnExternalToolExits(dicEditorProcess); };
        }

        /// <summary>
        /// Unlike the other launchers, Start is not wrapped here, so a failed start throws to the
        /// caller.
        /// </summary>
        private void OpenGoing9SearchTypingDB() {
            ReloadGoing9BeforeStartsAnExternalTool();
            Process searchTypingProcess = new Process();
            searchTypingProcess.StartInfo.FileName = Path.Combine(m_baseDir, "GOPAD.EXE");
            searchTypingProcess.StartInfo.WorkingDirectory =  m_baseDir;
            searchTypingProcess.EnableRaisingEvents = true;

            searchTypingProcess.Start();
            searchTypingProcess.Exited += (object sender, EventArgs e) => { ReloadGoing9AfterAnExternalToolExits(searchTypingProcess); };
        }

        /// <summary>
        /// Passes this process's id as the monitor's only argument; the using block disposes the
        /// Process object when the method returns.
        /// </summary>
        private void OpenMonitorStatus() {
            using (Process monitorProcess = new Process()) {
                monitorProcess.StartInfo.FileName = Path.Combine(m_baseDir, "MonitorGoingStatus.exe");
                monitorProcess.StartInfo.WorkingDirectory = m_baseDir;
                monitorProcess.StartInfo.Arguments = Process.GetCurrentProcess().Id.ToString();
               
                monitorProcess.Start();
                monitorProcess.Exited += (object sender, EventArgs e) => {
                    monitorProcess.Close();
                    monitorProcess.Dispose();
                };
            }
        }

        /// <summary>
        /// Close and Dispose failures are ignored so the kernel reload still runs. Clearing
        /// toolProcess affects only the local parameter.
        /// </summary>
        private void ReloadGoing9AfterAnExternalToolExits(Process toolProcess) {
            if (toolProcess != null) {
                try {
                    toolProcess.Close();
                    toolProcess.Dispose();
                    toolProcess = null;
                }
                catch (Exception) {
                }
            }
            m_goingKernel.Reload();
        }

        private void ReloadGoing9BeforeStartsAnExternalTool() {
            m_goingKernel.Reload();
        }

        /// <summary>
        /// Returns the default value under HKCU\Software\Clients\StartMenuInternet, falling back to
        /// IEXPLORE.EXE when the key is absent or has no default value.
        /// </summary>
        public static string GetUserDefaultBrowser() {
            RegistryKey key = Registry.CurrentUser;
            RegistryKey key1 = key.OpenSubKey(@"Software\Clients\StartMenuInternet", false);

            /* If the BrowserProgIds is empty, Use IEXPLORE.EXE as default browser */
            if (key1 == null) 
                return ("IEXPLORE.EXE");
            string app = key1.GetValue("", "IEXPLORE.EXE").ToString();
            key1.Close();
            return (app);
        }

        /// <summary>
        /// Form location shifted one pixel to the right, with the same Y.
        /// </summary>
        public override Point DragPoint {
            get {
                Point p = this.Location;
                return new Point(p.X + 1, this.Location.Y);
            }
        }
        #endregion // Support Features

        #region Control Event Handler
        /// <summary>
        /// Maps a menu item index to a dictionary editor argument: indexes 0 to 5 pass the index as
        /// a string, 6 imports and 7 exports the personal pack. Any other index does nothing.
        /// </summary>
        private void menuItemUtil_Click(object sender, EventArgs e) {
            int index = ((MenuItem)sender).Index;
            switch (index) {
                case 0:
                    OpenGoing9DicEditor("0");
                    break;
                case 1:
                    OpenGoing9DicEditor("1");
                    break;
                case 2:
                    OpenGoing9DicEditor("2");
                    break;
                case 3:
                    OpenGoing9DicEditor("3");
                    break;
                case 4:
                    OpenGoing9DicEditor("4");
                    break;
                case 5:
                    OpenGoing9DicEditor("5");
                    break;
                case 6:
                    OpenGoing9DicEditor("0 ImportPersonalPack");
                    break;
                case 7:
                    OpenGoing9DicEditor("0 ExportPersonalPack");
                    break;
            }
        }
        
        private void IMEStatusForm_MouseDown(object sender, MouseEventArgs e) {// 移動候選框之事件 #1
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                // Both the start location and the mouse-to-form offset are captured so MouseUp can
                // tell a click from a drag. For example, with the form at (100,200) and the mouse
                // at (110,205), the offset is (-10,-5).
                this.m_pOrgStatusFormLocation = this.Location;
                mouseOffset = new Point(this.Location.X - MousePosition.X, this.Location.Y - MousePosition.Y);
                isMouseDown = true;
            }
        }

        /// <summary>
        /// Restores the Chinese-mode head image after hover; English mode keeps its own image.
        /// </summary>
        private void IMEStatusForm_MouseLeave(object sender, EventArgs e) {
            if (this.m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod == false) {
                this.m_pnHead.BackgroundImage = GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseMode);
            }

        }

        /// <summary>
        /// While dragging, requests the mouse position plus the saved offset as the new location;
        /// with offset (-10,-5) and the mouse at (150,300), (140,295) is requested. Hovering in
        /// Chinese mode switches the head to the dragging image even without a drag.
        /// </summary>
        private void IMEStatusForm_MouseMove(object sender, MouseEventArgs e) {// 移動候選框之事件 #2
            if (isMouseDown) {
                Point newLocationSet = MousePosition;
                newLocationSet.Offset(mouseOffset.X, mouseOffset.Y);
                this.TriggerOnRequestSetLocation(newLocationSet.X, newLocationSet.Y, new OtherArgs(true));
            }

            if (this.m_goingKernel.ActiveInputMethodInfo.IsEnglishInputMethod == false) {
                this.m_pnHead.BackgroundImage = GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseDraggingMode);
            }
        }

        /// <summary>
        /// Chooses the about dialog by product policy: GoingChasew gets the Going variant, and
        /// every other version gets the base form.
        /// </summary>
        private IMECopyRightForm getImeCopyRightForm(GOImeClientClrWrapper client) {

            switch (PolicyLibrary.instance().getVersion)
            {
                case VersionPolicy.PolicyVersion.GoingChasew:
                    return new IMECopyRightFormGoing(client);
                
                case VersionPolicy.PolicyVersion.JudicialChasew:
                default:
                    return new IMECopyRightForm(client);
            }

        }

        /// <summary>
        /// A left release that ends a drag with the form back at its start location counts as a
        /// click and shows the about dialog modally, disposing it afterward; otherwise the move is
        /// reported as completed.
        /// </summary>
        private void IMEStatusForm_MouseUp(object sender, MouseEventArgs e) {// 移動候選框之事件 #3
            if (isMouseDown && e.Button == System.Windows.Forms.MouseButtons.Left) {
                isMouseDown = false;
                if ((this.m_pOrgStatusFormLocation.X == this.Location.X) && (this.m_pOrgStatusFormLocation.Y == this.Location.Y)) {
                    IMECopyRightForm copyRightForm = getImeCopyRightForm(this.m_goingKernel.ClrClient);
                    using (copyRightForm) {
                        copyRightForm.ShowDialog();
                    }
                }
                else {
                    TriggerOnMoveCompleted();
                }
            }
        }

        
        /// <summary>
        /// Rebuilds the input method menu on every open, skipping listed methods. Each entry reads
        /// "(&amp;hotkey) name\tctrl-hotkey", with the prefix only when a menu hotkey is set; for
        /// hotkey "1" the text starts with "(&amp;1) ". Entries are also stored in the
        /// text-to-method map that menuItemModule_Click uses. The menu opens just below the button;
        /// any exception ends the method without a message.
        /// </summary>
        private void buttonMenu_MouseUp(object sender, MouseEventArgs e) {
            try {
                this.m_inputMethodDisplayNameMapping = new Dictionary<string, InputMethodInfo>();
                this.m_cmModule.MenuItems.Clear();
                string displayName;
                foreach (InputMethodInfo tempInputMethodInfo in this.m_inputMethods) {
                    if (!checkInInputMethodSkipList(tempInputMethodInfo)) {
                        displayName = "";
                        if (tempInputMethodInfo.MenuHotKey != "") displayName = "(&" + tempInputMethodInfo.MenuHotKey + ") ";
                        displayName += tempInputMethodInfo.DisplayName + "\t" + tempInputMethodInfo.DisplayCtrlHotKey;
                        this.m_inputMethodDisplayNameMapping.Add(displayName, tempInputMethodInfo);
                        this.m_cmModule.MenuItems.Add(displayName, menuItemModule_Click);
                    }
                }
                this.m_btInputMethodType.ContextMenu.Show(this.m_btInputMethodType, new Point(0, this.m_btInputMethodType.Bottom));
            } catch {
            }
        }
        /// <summary>
        /// Looks the clicked text up in the map built when the menu was opened and switches by
        /// identifier; text that is not in the map does nothing.
        /// </summary>
        private void menuItemModule_Click(object sender, EventArgs e) {
            InputMethodInfo inputMethodInfo;
            if (this.m_inputMethodDisplayNameMapping.TryGetValue(((MenuItem)sender).Text, out inputMethodInfo)) {
                this.m_goingKernel.ClrClient.switchInputMethodByIdentifier(inputMethodInfo.Identifier);
            }
        }

        /// <summary>
        /// Reads the clipboard text with surrounding whitespace trimmed; when it is empty, a
        /// message asks the user to copy text first.
        /// </summary>
        private void m_btTTSDoc_MouseUp(object sender, MouseEventArgs e) {
            string stuffInClipboard = ClipboardHandler.GetClipboardText(this.Handle).Trim();
            if (!string.IsNullOrEmpty(stuffInClipboard)) {
                TTS_ReadDocText(stuffInClipboard);
            }
            else {
                System.Windows.Forms.MessageBox.Show("請先選取並複製您要朗讀的文稿，再按下整篇發音功能",
                    PolicyLibrary.instance().getVersionTitle + "訊息");
            }
        }

        /// <summary>
        /// A left click toggles Chinese/English mode; any other button disables the tooltip and
        /// opens the input method menu instead.
        /// </summary>
        private void buttonZhEn_MouseUp(object sender, MouseEventArgs e) {
            SyncInvokeUIMethod("buttonZhEn_MouseUp", delegate() {
                if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                    this.m_goingKernel.ToggleChineseOrEnglishMode();
                }
                else {
                    try {
                        ChangeStatusBarTipStatus(false);
                        // The input-method menu is built as a click on its own button builds it.
                        buttonMenu_MouseUp(sender, e);
                    } catch {
                    }
                }
            });
        }

        /// <summary>
        /// Left click shows the tools menu at the click point; other buttons do nothing here.
        /// </summary>
        private void buttonPref_MouseUp(object sender, MouseEventArgs e) {
            SyncInvokeUIMethod("buttonPref_MouseUp", delegate() {

                if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                    Control btn = sender as Control;
                    try {
                        this.m_cmUtil.Show(btn, e.Location);
                    } catch {
                    }
                }
            });
        }

        private void buttonSymbol_MouseUp(object sender, MouseEventArgs e) {
            SyncInvokeUIMethod("buttonSymbol_MouseUp", delegate() {
                this.m_goingKernel.ShowSymbolForm();
            });
        }

        /// <summary>
        /// Shows the express typing menu just below the button for any mouse button.
        /// </summary>
        private void buttonShortCode_MouseUp(object sender, MouseEventArgs e) {
            this.m_btShortCode.ContextMenu.Show(this.m_btShortCode, new Point(0, this.m_btShortCode.Bottom));
        }

        private void buttonHalfOrFullwidth_MouseUp(object sender, MouseEventArgs e) {
            SyncInvokeUIMethod("buttonHalfOrFullwidth_MouseUp", delegate() {
                this.m_goingKernel.ChangeHalforWidthMode();
            });
        }
        #endregion // Control Event Handler

        #region Callback Event Handler 
        /// <summary>
        /// The mode names must match the ones configured in ApplySkinStyle: FullType or HalfType.
        /// </summary>
        private void GoingKernel_HalfOrFullwidthStateChangedEvent(bool isFullwidthMode) {
            SyncInvokeUIMethod("GoingKernel_HalfOrFullwidthStateChangedEvent", delegate() {
                if (isFullwidthMode) {
                    m_btHalfOrFullwidth.Mode = "FullType";
                }
                else {
                    m_btHalfOrFullwidth.Mode = "HalfType";
                }
            });
        }

        /// <summary>
        /// Sets the Chinese or English mode configured in ApplySkinStyle.
        /// </summary>
        private void GoingKernel_ZhEnStateChangedEvent(bool isChinese) {
            SyncInvokeUIMethod("GoingKernel_ZhEnStateChangedEvent", delegate() {
                if (isChinese) {
                    m_btZhEn.Mode = "Chinese";
                }
                else {
                    m_btZhEn.Mode = "English";
                }
            });
        }

        /// <summary>
        /// Refreshes everything that depends on configuration. The skin is reapplied only when its
        /// name changed, and both the comparison and the update happen under the skin-name lock.
        /// Unlike ActiveModuleChangedEvent, the button mode is set to the raw identifier with no
        /// mapping to "default". Labels are then refreshed, and ResizeAll re-lays out the buttons.
        /// </summary>
        private void GoingKernel_KernelReloadedEvent(IConfig cfg) {
            
            SyncInvokeUIMethod("GoingKernel_KernelReloadedEvent", delegate() {
                this.CreateInputMethodSkipInfo();
                GoingKernel_InputMethodsChangedEvent(m_goingKernel.InputMethodInfos);

                string newSkinName;
                lock (m_currentSkinNameLock) {
                    newSkinName = GetXmlConfSkinName();

                    if (m_currentSkinName != newSkinName) {
                        m_currentSkinName = newSkinName;
                        ApplySkinStyle();
                    }
                }

                string currentIdentifier = m_goingKernel.ActiveInputMethodInfo.Identifier;
                m_btInputMethodType.Mode = currentIdentifier;
                
                changeReplaceReturnToF9Status();
                changeCompSizeLevelStatus();
                changeCompBGStatus();
                this.ResizeAll();
            });
        }

        private void GoingKernel_KernelInitializedEvent() {
            SyncInvokeUIMethod("GoingKernel_KernelInitializedEvent", delegate() {
                OneTimeProcess();
            });
        }

        /// <summary>
        /// Runs at most once per process: the static flag is cleared on the first call.
        /// </summary>
        private void OneTimeProcess() {
            if (!m_isRunFirstTime) return;

            m_isRunFirstTime = false;
        }
       
        #endregion // Callback Event Handler

        #region Utility
        private void TTS_ReadToolbarText(string Text) {
        }

        private void TTS_ReadDocText(string Text) {

        }
        #endregion // Utility

        #region Public Method
        /// <summary>
        /// Runs through SyncInvokeUIMethod: the designer components are disposed only when
        /// disposing is true, and the base class is disposed through dispose.
        /// </summary>
        protected override void Dispose(bool disposing) 
        {
           SyncInvokeUIMethod("Dispose", delegate() 
            {
                if (disposing && components != null) components.Dispose();
                dispose(disposing);
            });
        }
        #endregion // Public Method

        /// <summary>
        /// Configures every button's modes with images for the current skin, then sets each
        /// button's starting mode through Init. The input method button knows three modes:
        /// "OVIMTobacco-bpmf_punctuation", "OVIMTobacco-chasew" and "default". The Chinese/English
        /// button then takes the kernel's initial state, overriding the "Chinese" passed to Init.
        /// </summary>
        private void ApplySkinStyle() {
            SyncInvokeUIMethod("ApplySkinStyle", delegate() {
                this.m_btLogo.ConfigMode("Normal", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseMode), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseDraggingMode), "", "", "");
                this.m_btLogo.Init(this, "Normal", true, this.toolTip1);
               
                this.m_btInputMethodType.ConfigMode("OVIMTobacco-bpmf_punctuation", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.InputMethod_BPMF), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.InputMethod_Note_BPMF), "注音標準鍵盤", "設定為注音標準鍵盤", "輸入法切換");
                this.m_btInputMethodType.ConfigMode("OVIMTobacco-chasew", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_chasew), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_chasew), "", "", "");
                this.m_btInputMethodType.ConfigMode("default", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_chasew), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_chasew), "", "", "");
                this.m_btInputMethodType.Init(this, "default", true, this.toolTip1);

                this.m_btZhEn.ConfigMode("Chinese", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_SwitchToC), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_SwitchToC), "中文", "切換為中文", "中英切換");
                this.m_btZhEn.ConfigMode("English", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_SwitchToE), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_SwitchToE), "英文", "切換為英文", "中英切換");
                this.m_btZhEn.Init(this, "Chinese", false, this.toolTip1);
                this.m_btZhEn.Mode = this.m_goingKernel.initZhEnStatus;

                this.m_btHalfOrFullwidth.ConfigMode("HalfType", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_SwitchToHW), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_SwitchToHW), "半形", "半形", "全半型   Shift+Space");
                this.m_btHalfOrFullwidth.ConfigMode("FullType", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_SwitchToFW), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_SwitchToFW), "全型", "全型", "全半型   Shift+Space");
                this.m_btHalfOrFullwidth.Init(this, "HalfType", false, this.toolTip1);

                this.m_btSymbol.ConfigMode("Normal", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_SymbolTable), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_SymbolTable), "符號表", "符號表", "符號表");
                this.m_btSymbol.Init(this, "Normal", false, this.toolTip1);

                this.m_btPref.ConfigMode("Normal", GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Preferences), GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_Note_Preferences), "工具", "工具", "工具");
                this.m_btPref.Init(this, "Normal", false, this.toolTip1);                

                this.m_pnHead.BackgroundImage = GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo.StatusArea_ChineseMode);
            });
        }

        
        
        /// <summary>
        /// Reads the skin name from configuration on every call, so icons follow the configured
        /// skin even before m_currentSkinName is updated.
        /// </summary>
        private Bitmap GetControlImage(Go9Resources.IconProvider.StatusBarIconInfo sbIconInfo) {
            return Go9Resources.IconProvider.GetStatusBarIcon(GetXmlConfSkinName(), m_going9InstallDir, sbIconInfo);
        }

        private string GetDefaultSkinName() {
            return "LightBlue";
        }
        #endregion // Utility

        #region ISpeaker 成員

        /// <summary>
        /// Forwards the request through the same trigger as dragging, but with OtherArgs(false),
        /// where a drag passes true.
        /// </summary>
        public void RequestSetLocation(int x, int y) {
            SyncInvokeUIMethod("RequestSetLocation", delegate() {
                TriggerOnRequestSetLocation(x, y, new OtherArgs(false));
            });
        }

        public void Speak(string words) {
        }

        /// <summary>
        /// Lets the Dispose override reach the base implementation from inside its delegate.
        /// </summary>
        private void dispose(bool disposing) {
            base.Dispose(disposing);

           
        }

        #endregion
        
    }
}
