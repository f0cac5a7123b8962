/*
 * Collects numeric constants for the input method code: Win32 IME notification and
 * composition-string values, window positioning and show values, and the program's own message,
 * candidate-source and output-filter IDs. Each enum is backed by uint, so a member casts directly
 * to the unsigned integers that Win32 calls and messages expect.
 */
namespace GOING
{
    /// <summary>
    /// Values match the IMN_ codes that the Win32 input method manager sends as the wParam of
    /// WM_IME_NOTIFY, so they run from 1 through 14 with no gaps.
    /// </summary>
    public enum NotificationCode : uint
    {
        IMN_CLOSESTATUSWINDOW = 0x0001,
        IMN_OPENSTATUSWINDOW = 0x0002,
        IMN_CHANGECANDIDATE = 0x0003,
        IMN_CLOSECANDIDATE = 0x0004,
        IMN_OPENCANDIDATE = 0x0005,
        IMN_SETCONVERSIONMODE = 0x0006,
        IMN_SETSENTENCEMODE = 0x0007,
        IMN_SETOPENSTATUS = 0x0008,
        IMN_SETCANDIDATEPOS = 0x0009,
        IMN_SETCOMPOSITIONFONT = 0x000A,
        IMN_SETCOMPOSITIONWINDOW = 0x000B,
        IMN_SETSTATUSWINDOWPOS = 0x000C,
        IMN_GUIDELINE = 0x000D,
        IMN_PRIVATE = 0x000E,
    }

    /// <summary>
    /// Members are single-bit flags that combine with bitwise OR; for example GCS_COMPSTR |
    /// GCS_RESULTSTR gives 0x0808, and a flag is tested with a bitwise AND against a received mask.
    /// </summary>
    public enum CompositionStringValues : uint
    {
        GCS_COMPREADSTR = 0x0001,
        GCS_COMPREADATTR = 0x0002,
        GCS_COMPREADCLAUSE = 0x0004,
        GCS_COMPSTR = 0x0008,
        GCS_COMPATTR = 0x0010,
        GCS_COMPCLAUSE = 0x0020,
        GCS_CURSORPOS = 0x0080,
        GCS_DELTASTART = 0x0100,
        GCS_RESULTREADSTR = 0x0200,
        GCS_RESULTREADCLAUSE = 0x0400,
        GCS_RESULTSTR = 0x0800,
        GCS_RESULTCLAUSE = 0x1000,
        CS_INSERTCHAR = 0x2000, // Usage info: api::ImeSelect(), input::ImeSelect().
        CS_NOMOVECARET = 0x4000,// Usage info: api::ImeSelect(), input::ImeSelect().
    }

    /// <summary>
    /// Values are not contiguous, so code that switches on them cannot assume that every number
    /// between 2 and 17 has a member.
    /// </summary>
    public enum G9Message : uint
    {        
        G9ChineseOrEnglishModeByMouse = 2,
        G9ChangeHalforWidthModeByMouse = 3,
        G9ReloadConfig = 6,
        G9ShowSymbolFormByMouse = 7,
        G9CandidateSelectedByMouse = 8,
        G9TwoDCandidateSelectedByMouse = 9,
        G9EnableAcronymModeByMouse = 11,
        G9EnableSubseqModeByMouse = 12,
        G9EnablePhraseModeByMouse = 13,
        G9ProcessMessageQueue = 14,        
        G9ChangeTTSOnOffSetting = 15, //TTS on/off
        G9SwitchingAlphanumericModeByCapsLock = 16,
        G9TerminateServer = 17,
    }

    public enum WndInsertAfter : uint
    {
        /// <summary>
        /// 0xFFFFFFFF is the 32-bit pattern of -1, the value Win32 uses for the topmost
        /// insert-after handle.
        /// </summary>
        HWND_TOPMOST = 0xFFFFFFFF,
        HWND_TOP = 0
    }

    /// <summary>
    /// Flags combine with bitwise OR; SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE gives 0x0013.
    /// </summary>
    public enum SWPFlags : uint
    {
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOACTIVATE = 0x0010,
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOOWNERZORDER = 0x0200,  /* Don't do owner Z ordering */
    }

    public enum CmdShow : uint
    {
        SW_HIDE = 0,
        SW_SHOW = 5,
        SW_SHOWNOACTIVATE = 4,
        SW_RESTORE = 9,
    }

    public enum CandidateSource : uint
    {
        /// <summary> 
        /// Candidate source type 0, means the result of wordlist searching typing, without any keycorrect. It has the highest rank.
        /// </summary>
        CS_Searchtyping = 0,
        
        /// <summary> 
        /// Candidate source type 1, means the result of spelling typing. It has the second rank.
        /// </summary>
        CS_Spelling = 1,
        
        /// <summary> 
        /// Candidate source type 2, means the result of Keystroke typing. It has the third rank.
        /// </summary>
        CS_Keystroke = 2,

        CS_CUSTOM = 3,

        /// <summary>
        /// Members from here get implicit values that count on from 3, so CS_GOING8_9 is 4 and
        /// CS_SYLLBALE_KEYCORRECT is 11; inserting or reordering a member shifts every later value.
        /// </summary>
        CS_GOING8_9,

        CS_GOING9,

        CS_NONE,

        CS_UNKNOWN,

        CS_WORD_PREFIX,

        CS_SYLLBALE_PREFIX,

        CS_WORD_KEYCORRECT,

        CS_SYLLBALE_KEYCORRECT
    }

    public enum G9OutputFilterId : uint
    {        
        NONE = 0,        
        OVOFConvSC2TC = 1,        
        OVOFConvTC2SC = 2,        
        OVOFBpmfCode = 3,        
        OVOFTongYongCode = 4,        
        OVOFHanYuCode = 5,        
        OVOFBrailleCode = 6,        
        OVOFTCBpmfCode = 7,        
        OVOFTCTongYongCode = 8,        
        OVOFTCHanYuCode = 9,        
        OVOFTC2SCBpmfCode = 10,        
        OVOFTC2SCTongYongCode = 11,        
        OVOFTC2SCHanYuCode = 12,        
        /// <summary>
        /// WrongFilter sits at 100, apart from the 0 to 12 range of the other members.
        /// </summary>
        WrongFilter= 100
    }
}
