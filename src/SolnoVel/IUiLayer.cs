/*
 * Defines what a UI layer exposes: setup through Init and SetRegistration, read-only properties
 * for the candidate selection and for the suggested output filter and input method, and Fire
 * methods through which callers report state changes such as language mode, width mode and kernel
 * reloads. ImeWnd is the only property with a setter.
 */
using System;
using System.Collections.Generic;
using GOING;
using System.Drawing;
using SolnoVel;

namespace SolnoVel
{
    public interface IUiLayer
    {
        /// <summary>
        /// configs is a two-level map: each outer key leads to its own dictionary of string keys
        /// and values.
        /// </summary>
        void Init(string installDir, string userDataDir, Dictionary<string, Dictionary<string, string>> configs);
        void SetRegistration(string userName, string buildDate, string productSN, string diskSerialNumber, string expiredDate,
                string isModifyDate);
        UIManager UIManager { get; }
        IntPtr ImeWnd { get; set; }
        /// <summary>
        /// The 2D selection is a Point so that it can carry two coordinates, while the 1D selection
        /// is a single int index.
        /// </summary>
        Point SelectedIndexOf2DCandidate { get; }
        int SelectedIndexOf1DCandidate { get; }
        G9OutputFilterId SuggestOutputFilterID { get; }
        string SuggestedInputMethodId { get; }

        void FireOutputFilterChangedEvent(G9OutputFilterId activeOutputFilterId);        
        void FireWordCompleteEvent(string word, string pingYing);
        void FireDumpTestingDataEvent(Dictionary<string, string> keyValues);
        void FireZhEnStateChangedEvent(bool isChinese);
        void FireHalfOrFullwidthStateChangedEvent(bool isFullwidthMode);
        void FireKernelReloadedEvent();
        void FireKernelInitializedEvent();
        void FireInputMethodsChangedEvent(List<InputMethodInfo> newInputMethods);
        void FireActiveModuleChangedEvent(int activeModuleId);
        void FireContextActivatedEvent();
        void FireTTSOnOffChangedEvent(bool isTTSOn);
        void FireReplaceReturnKeyToF9ChangedEvent(bool isReplace);
        bool IsInitialized();
        /// <summary>
        /// Returns candidate data for the keyword as a list of rows, where each row is a list of
        /// strings.
        /// </summary>
        List<List<string>> GetIdiom2DCandidateData(string keyword);
    }
}
