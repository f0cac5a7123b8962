/*
 * Connects the input method to a speech engine loaded from govc32sc.dll in the kernel install
 * directory. The constructor reads settings, binds six exported functions to static delegates,
 * gives the engine its path, applies rate parameters and voice, and subscribes to kernel events.
 * Completed words reach TTS_ReadTypingText through WordCompleteEvent while typing speech is on,
 * and every read call is ignored until KernelInitializedEvent fires. A kernel reload reads the
 * settings again and applies them again.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace SolnoVel {
	internal class TTSController {
		/// <summary>
		/// Rest, frequency, echo and voice type are read from this section; both on/off switches
		/// come from the OVIMTobacco-bpmf_punctuation section.
		/// </summary>
		private const string CONST_APPEARANCESETTING = "AppearanceSetting";
		private const int CONST_TTS_REST_DEFAULTVALUE = 0;
		private const int CONST_TTS_FREQ_DEFAULTVALUE = 50;
		private const int CONST_TTS_ECHO_DEFAULTVALUE = 0;
		private const int CONST_TTS_VOICETYPE_DEFAULTVALUE = 0;
		public const string CONST_ENABLE_TTS_DEFAULTVALUE = "0";
		private const string CONST_ENABLE_TOOLBAR_TTS_DEFAULTVALUE = "0";

		private int m_setTTSRest;
		private int m_setTTSFreq = CONST_TTS_FREQ_DEFAULTVALUE;
		private int m_setTTSEcho;
		private int m_setTTSVoiceType;
		/// <summary>
		/// This initial true is replaced in the constructor by the config value and then again by
		/// ApplyTTSSetting.
		/// </summary>
		private bool m_enableTypingTTS = true;
		/// <summary>
		/// False until KernelInitializedEvent, and each public read method returns early while it
		/// is false.
		/// </summary>
		private bool m_isImeInitialized;
		/// <summary>
		/// One stored delegate, so that SetTTSOnOff removes and adds the same handler object.
		/// </summary>
		private GoingKernel.FunTypeWordCompleteEvent m_funTypeWordCompleteEvent;
		private bool m_enableToolbarTTS;

		private DllInvoke dll;

		// 宣告一個沒參數也沒回值的函式
		public delegate void GOVOC_break();

		// 宣告一個回傳型態為 bool 的函式
		public delegate bool GOVOC_isStop();

		// 宣告一個用來設定 govoc 參數的函式
		public delegate void GOVOC_setParam(int rest, int freq, int echo);

		// 文書朗讀 10版 新增介面設定路徑
		public delegate void GOVOC_setPath(string strSpkTabPath);

		// 宣告一個可以輸入一個整數的函式
		public delegate void GOVOC_setVoiceType(int value);

		// 宣告一個用來輸出文字的函數
		public delegate int GOVOC_textOut(string strTextOut);

		/// <summary>
		/// Static, so each new instance rebinds them and every instance calls the most recent
		/// bindings.
		/// </summary>
		private static GOVOC_textOut govoc_textOut;
		private static GOVOC_setPath govoc_setPath;
		private static GOVOC_setVoiceType govoc_setVoiceType;
		private static GOVOC_setParam govoc_setParam;
		private static GOVOC_break govoc_break;
		private static GOVOC_isStop govoc_isStop;

		public TTSController() {
			// The DLL is looked up by file name directly under the kernel install directory.
			dll = new DllInvoke(GoingKernel.GetInstallDirFromKernel() + @"\govc32sc.dll");

			m_funTypeWordCompleteEvent = GoingKernel_WordCompleteEvent;

			// read from config file
			m_enableToolbarTTS = GetXmlConfEnableToolbarTTS();
			m_enableTypingTTS = GetXmlConfEnableTypingTTS();
			m_setTTSRest = GetXmlConfTTSRest();
			m_setTTSFreq = GetXmlConfTTSFreq();
			m_setTTSEcho = GetXmlConfTTSEcho();
			m_setTTSVoiceType = GetXmlConfTTSVoiceType();

			govoc_textOut = (GOVOC_textOut)dll.Invoke("GOVOC_textOut", typeof(GOVOC_textOut));
			govoc_setPath = (GOVOC_setPath)dll.Invoke("GOVOC_setPath", typeof(GOVOC_setPath));
			govoc_break = (GOVOC_break)dll.Invoke("GOVOC_break", typeof(GOVOC_break));
			govoc_setVoiceType = (GOVOC_setVoiceType)dll.Invoke("GOVOC_setVoiceType", typeof(GOVOC_setVoiceType));
			govoc_setParam = (GOVOC_setParam)dll.Invoke("GOVOC_setParam", typeof(GOVOC_setParam));
			govoc_isStop = (GOVOC_isStop)dll.Invoke("GOVOC_isStop", typeof(GOVOC_isStop));

			// Makes sure the path passed to the engine ends in one separator: "dir" becomes "dir\"
			// and "dir\" stays as it is.
			if (GoingKernel.GetInstallDirFromKernel().EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
				govoc_setPath(GoingKernel.GetInstallDirFromKernel());
			} else {
				govoc_setPath(GoingKernel.GetInstallDirFromKernel() + System.IO.Path.DirectorySeparatorChar.ToString());
			}

			// Must run after the delegates are bound, because it calls govoc_setParam and
			// govoc_setVoiceType.
			ApplyTTSSetting();

			GoingKernel.KernelReloadedEvent += GoingKernel_KernelReloadedEvent;
			GoingKernel.TTSOnOffChangedEvent += GoingKernel_TTSOnOffChangedEvent;
			GoingKernel.KernelInitializedEvent += GoingKernel_KernelInitializedEvent;
		}

		public void TTS_ReadDocText(string Text) {
			if (!m_isImeInitialized)
				return;
			TTS_ReadText(Text);
		}

		public void TTS_ReadToolbarText(string Text) {
			if (!m_isImeInitialized)
				return;
			// Toolbar text is spoken only when the toolbar switch read from config is "1".
			if (m_enableToolbarTTS)
				TTS_ReadText(Text);
		}

		private void TTS_ReadText(string Text) {

		}

		public void TTS_ReadTypingText(string Text, string pinyinCode) {
			if (!m_isImeInitialized)
				return;
			// The check is a substring test: single marks from this list, any contiguous run of
			// them and the empty string are all skipped.
			var punc = "\\ˋˇˊ˙，。？；：『』　＋﹍）（＊＆︿％＄＃＠！～、「」＝";
			if (!punc.Contains(Text)) // not reading punctuations

			{
				//次外文碼開頭加4，其餘不加
				if (GoingKernel.ActiveInputMethodInfo.Identifier != "OVIMTobacco-cj") {
					Text = Text + "/CP=" + pinyinCode + "/";
				}

				//小二罕用字無法念，需置換行為。
				if (Text.Contains("坙"))
					Text = Text.Replace("坙", "宣");
				if (Text.Contains("堃"))
					Text = Text.Replace("堃", "坤");
				if (Text.Contains("殳"))
					Text = Text.Replace("殳", "沒");
				if (Text.Contains("喆"))
					Text = Text.Replace("喆", "哲");
				if (Text.Contains("瑛"))
					Text = Text.Replace("瑛", "英");
				// Breaking first stops any word still being spoken, so only the newest one plays.
				govoc_break();
				govoc_textOut(Text);
			}
		}

		public void Break() {
			govoc_break();
		}

		public bool IsStop() {
			return govoc_isStop();
		}

		private void GoingKernel_TTSOnOffChangedEvent(bool isTTSOn) {
			SetTTSOnOff(isTTSOn);
		}

		private void GoingKernel_KernelInitializedEvent() {
			m_isImeInitialized = true;
		}

		private void SetTTSOnOff(bool value) {
			m_enableTypingTTS = value;
			// The handler is removed before it is added again, so repeated calls never subscribe
			// it twice.
			GoingKernel.WordCompleteEvent -= m_funTypeWordCompleteEvent;
			if (m_enableTypingTTS) {
				GoingKernel.WordCompleteEvent += m_funTypeWordCompleteEvent;
			}
		}

		/// <summary>
		/// The same reads as in the constructor, then the engine is updated; the DLL binding and
		/// path are not changed.
		/// </summary>
		private void GoingKernel_KernelReloadedEvent() {
			m_enableToolbarTTS=GetXmlConfEnableToolbarTTS();
			m_enableTypingTTS = GetXmlConfEnableTypingTTS();
			m_setTTSRest = GetXmlConfTTSRest();
			m_setTTSFreq = GetXmlConfTTSFreq();
			m_setTTSEcho = GetXmlConfTTSEcho();
			m_setTTSVoiceType = GetXmlConfTTSVoiceType();
			ApplyTTSSetting();
		}

		private void ApplyTTSSetting() {
			// The typing switch is read here again and passed to SetTTSOnOff, so the event
			// subscription always follows the saved config.
			string configEnableTypingTTS = GoingKernel.Config.GetValue("OVIMTobacco-bpmf_punctuation", "enableTypingTTS", CONST_ENABLE_TTS_DEFAULTVALUE);
			if (configEnableTypingTTS == "1") {
				SetTTSOnOff(true);
			} else {
				SetTTSOnOff(false);
			}

			// With no saved values, rest, freq, echo and voice type are 0, 50, 0 and 0.
			govoc_setParam(m_setTTSRest, m_setTTSFreq, m_setTTSEcho);
			govoc_setVoiceType(m_setTTSVoiceType);
		}

		private void GoingKernel_WordCompleteEvent(string word, string pingYing) {
			TTS_ReadTypingText(word, pingYing);
		}

		private bool GetXmlConfEnableToolbarTTS() {
			string configEnableToolbarTTS = GoingKernel.Config.GetValue("OVIMTobacco-bpmf_punctuation", "enableToolbarTTS", CONST_ENABLE_TOOLBAR_TTS_DEFAULTVALUE);
			// Only the exact string "1" turns the feature on; a missing key or any other value
			// gives false.
			if (configEnableToolbarTTS == "1")
				return true;
			return false;
		}

		private bool GetXmlConfEnableTypingTTS() {
			string configEnableTypingTTS = GoingKernel.Config.GetValue("OVIMTobacco-bpmf_punctuation", "enableTypingTTS", CONST_ENABLE_TTS_DEFAULTVALUE);
			if (configEnableTypingTTS == "1")
				return true;
			return false;
		}

		private int GetXmlConfTTSRest() {
			// The int overload of GetValue returns the default 0 when the key is absent.
			int restValue = GoingKernel.Config.GetValue(
				CONST_APPEARANCESETTING, //section
				"ttsRest",// keyID
				CONST_TTS_REST_DEFAULTVALUE);//default
			return restValue;
		}

		private int GetXmlConfTTSFreq() {
			// The default 50 is the same value that m_setTTSFreq starts with.
			int freqValue = GoingKernel.Config.GetValue(
				CONST_APPEARANCESETTING, //section
				"ttsFreq",// keyID
				CONST_TTS_FREQ_DEFAULTVALUE);//default
			return freqValue;
		}

		private int GetXmlConfTTSEcho() {
			int echoValue = GoingKernel.Config.GetValue(
				CONST_APPEARANCESETTING, //section
				"ttsEcho",// keyID
				CONST_TTS_ECHO_DEFAULTVALUE);//default
			return echoValue;
		}

		private int GetXmlConfTTSVoiceType() {
			int voicetypeValue = GoingKernel.Config.GetValue(
				CONST_APPEARANCESETTING, //section
				"ttsVoiceType",// keyID
				CONST_TTS_VOICETYPE_DEFAULTVALUE);//default
			return voicetypeValue;
		}

		private void SetXmlConfTTSVoiceType(string type) {
			GoingKernel.Config.GetValue(
				CONST_APPEARANCESETTING, //section
				"ttsVoiceType",// keyID
				type);
		}

	}
}
