using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolnoVel.GOWidgets
{
    /// <summary>
    /// A status bar button with named modes, each with its own image, mouse-over image, spoken
    /// text and tool tip. Setting Mode switches to that mode.
    /// </summary>
    public class GOWButton : Button
    {
        private class ModeInfo
        {
            public Image Image;
            public Image MouseOverImage;
            public string Text;
            public string Note;
            public string ToolTipTitle;
        }

        private Dictionary<string, ModeInfo> m_modes = new Dictionary<string, ModeInfo>();
        private string m_mode = "";
        private ISpeaker m_speaker;
        private bool m_isMute;
        private ToolTip m_toolTip;

        public GOWButton(IContainer container)
        {
            container.Add(this);
        }

        public void ConfigMode(string mode, Image image, Image mouseOverImage, string text, string note, string toolTipTitle)
        {
            m_modes[mode] = new ModeInfo { Image = image, MouseOverImage = mouseOverImage, Text = text, Note = note, ToolTipTitle = toolTipTitle };
        }

        /// <summary>
        /// The speaker reads the mode's text when the mouse enters, unless isMute is set.
        /// </summary>
        public void Init(ISpeaker speaker, string mode, bool isMute, ToolTip toolTip)
        {
            m_speaker = speaker;
            m_isMute = isMute;
            m_toolTip = toolTip;
            Mode = mode;
        }

        /// <summary>
        /// A mode that ConfigMode never named is kept, but the image and tool tip stay as they are.
        /// </summary>
        public string Mode
        {
            get { return m_mode; }
            set
            {
                m_mode = value;
                ModeInfo info;
                if (!m_modes.TryGetValue(m_mode, out info))
                    return;
                Image = info.Image;
                if (m_toolTip != null)
                    m_toolTip.SetToolTip(this, info.Note);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            ModeInfo info;
            if (m_modes.TryGetValue(m_mode, out info))
            {
                Image = info.MouseOverImage;
                if (m_toolTip != null)
                    m_toolTip.ToolTipTitle = info.ToolTipTitle;
                if (!m_isMute && m_speaker != null)
                    m_speaker.Speak(info.Text);
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            ModeInfo info;
            if (m_modes.TryGetValue(m_mode, out info))
                Image = info.Image;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Adds this button's place to every testing data dump, under the given name.
        /// </summary>
        public void EnableDumpingTestingData(string name)
        {
            UtilFuncs.EnableDumpingTestingData(this, name);
        }
    }
}
