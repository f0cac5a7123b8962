/*
 * Bundles eight string registration fields in a mutable struct, so assignment copies all of them;
 * the first six match the parameters of SetRegistration.
 */
namespace SolnoVel
{
    public struct RegisterInfo
    {
        public string userName;
        public string buildDate;
        public string productSN;
        public string diskSerialNumber;
        public string expiredDate;
        public string isModifyDate;
        public string isTrialPeriod;
        public string output;
    }
}
