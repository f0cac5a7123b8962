using System;
using XmlConfigHandlerFactory;

namespace SolnoVel
{
    /// <summary>
    /// How the candidate windows behave, as the engine and the settings set it.
    /// </summary>
    public class IMEDisplayBehaviorInfo
    {
        /// <summary>
        /// Set by the engine when the caret follows phonetic composition.
        /// </summary>
        public static bool GetCaretPhoneticMode { get; set; }

        /// <summary>
        /// The height of the font where the caret is, in the engine's units; negative when given
        /// as a character height.
        /// </summary>
        public static int IMEfontHeight { get; set; }

        /// <summary>
        /// The scheme named by GlobalSetting/CandidateColor; an unknown name gives White.
        /// </summary>
        public static UtilFuncs.CandidateDisplayColor GetCandidateDisplayColor
        {
            get
            {
                string name = GoingKernel.Instance.Config.GetValue(ModuleNames.GlobalSetting, "CandidateColor",
                    UtilFuncs.CandidateDisplayColor.White.ToString());
                UtilFuncs.CandidateDisplayColor color;
                return Enum.TryParse(name, out color) ? color : UtilFuncs.CandidateDisplayColor.White;
            }
        }
    }
}
