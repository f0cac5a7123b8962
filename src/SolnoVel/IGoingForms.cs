/*
 * Declares the contracts used by the IME front end: configuration lookup, calls into the IME
 * client, painters, screen geometry and the floating forms that UIManager places, plus delegates
 * for kernel and input events. UIManager subscribes to the forms' events and answers with
 * SetLocation, using IGoingScreens for working areas and the caret position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GOING;
using System.Windows.Forms;
using Go9Resources;

namespace SolnoVel
{
    public delegate void BeforeShowDelegate();

    /// <summary>
    /// Returned by ICompositionForm.GetCompMode and read by UIManager when it places the
    /// composition form.
    /// </summary>
    public enum IMECompMode
    {
        CaretPhoneticMode,
        CaretGoingMode,
        CaretFollowMode
    }

    /// <summary>
    /// Each overload takes a default of its own return type; GetStringSet takes its default as one
    /// string and returns a Set&lt;string&gt;.
    /// </summary>
    public interface IConfig
    {
        string GetValue(string module, string key, string defaultString);
        int GetValue(string module, string key, int defaultInt);
        bool GetValue(string module, string key, bool defaultBool);
        Set<string> GetStringSet(string module, string key, string defaultSet);
    }

    public interface GOImeClientClrWrapper
    {
        void textToSpeech(string text);
        bool switchInputMethodByIdentifier(string targetInputMethod);

        void switchOutputFilterTo(GOING.G9OutputFilterId outputFilter);
        void switchNextOutputFilter();
        RegisterInfo getRegisterInfo();
        void ServerCommandByG9Message(G9Message message, int param1, int param2);
    }

    public interface IPainter
    {
        void Draw(Graphics grap, CompData compData);
        CompositionLayout CalculateLayout(Graphics grap, CompData compData, int screenWidth);
        string Name();
    }

    public enum HeadButtonStatus
    {
        Expand,
        Shrink
    }

    /// <summary>
    /// UIManager attaches handlers to these events and answers location requests by calling
    /// SetLocation on the form; it calls Hide when it replaces a form.
    /// </summary>
    public interface IGoingForm
    {
        event BeforeShowDelegate BeforeShow;
        void Show();
        void Hide();
        event RequestSetLocationDelegate OnRequestSetLocation;
        void SetLocation(Point location);
        event MoveCompletedDelegate OnMoveCompleted;
        event EventHandler SizeChanged;
        event EventHandler VisibleChanged;
        void SetUIManager(UIManager manager);
        void CompModeChanged();
        bool IsVisible { get;  }
        Point Location { get; }
        Size Size { get; set; }
    }

    /// <summary>
    /// UIManager clamps every form against GetWorkingArea(location); WorkingAreas[0] supplies the
    /// notify form's corner fallback.
    /// </summary>
    public interface IGoingScreens
    {
        System.Drawing.Rectangle GetWorkingArea(Point location);
        Rectangle[] WorkingAreas { get; }
        int GetScreenId(Point location);
        Point GetCaretLocation();
    }

    /// <summary>
    /// UIManager adds GetCaretPosX to the form's X to anchor the 2D candidate form.
    /// </summary>
    public interface ICompositionForm : IGoingForm
    {
        void ChangeCompModeTo(IMECompMode compMode);

        IMECompMode GetCompMode();

        int GetCaretPosX();
    }

    /// <summary>
    /// UIManager answers the parameterless request by anchoring the form to the composition form's
    /// bottom edge.
    /// </summary>
    public interface ICandidateForm : IGoingForm
    {
        event RequestSetLocationWithoutParamsDelegate OnRequestSetLocationWithoutParams;
    }


    public delegate void FunKernelInitializedEvent();
    public delegate void FunKernelReloadedEvent(IConfig cfg);
    public delegate void FunContextActivatedEvent(IConfig cfg);
    public delegate void FunZhEnStateChangedEvent(bool isChinese);

    public delegate void FunActiveModuleChangedEvent(int activeModuleId);

    public delegate void FunInputMethodsChangedEvent(List<InputMethodInfo> inputMethods);

    public delegate void FunOutputFilterChangedEvent(G9OutputFilterId activeOutputFilterId);

    public delegate void FunHalfOrFullwidthStateChangedEvent(bool isFullwidthMode);


    public delegate void FunTypeWordCompleteEvent(string word, string pingYing);
    public delegate void FunTTSOnOffChangedEvent(bool isTTSOn);

    public delegate void FunTypeDumpTestingDataEvent(Dictionary<string, string> keyValues);
}
