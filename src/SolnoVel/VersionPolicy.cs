namespace SolnoVel
{
    /// <summary>
    /// The edition of this build and the registration that the about dialog shows.
    /// </summary>
    public class VersionPolicy
    {
        public enum PolicyVersion
        {
            GoingChasew,
            JudicialChasew
        }

        private bool m_hasRegisterInfo = false;
        private RegisterInfo m_registerInfo;

        internal void SetRegisterInfo(RegisterInfo info)
        {
            m_registerInfo = info;
            m_hasRegisterInfo = true;
        }

        /// <summary>
        /// The registration that the engine gave through SetRegistration, where it gave one;
        /// otherwise info as it is.
        /// </summary>
        public RegisterInfo OverrideRegisterInfo(RegisterInfo info)
        {
            return m_hasRegisterInfo ? m_registerInfo : info;
        }
    }

    public class PolicyLibrary
    {
        private static PolicyLibrary m_instance = new PolicyLibrary();

        public static PolicyLibrary instance()
        {
            return m_instance;
        }

        public VersionPolicy.PolicyVersion getVersion
        {
            get { return VersionPolicy.PolicyVersion.GoingChasew; }
        }

        public string getVersionTitle
        {
            get { return "SolnoVel"; }
        }
    }
}
