// Stand-in for the activation library (SDActivation.dll), which asks the licence server. The
// licence server cannot be had here, so every call is refused: each returns false with an error
// code that the activation page knows. No key, setting, date or input makes a call succeed.
namespace SDActivationLibrary
{
    public class Activation
    {
        private const string REFUSED_ACCESS_CODE = "ERR_INVALID_ACCESSCODE";
        private const string REFUSED_LOGIN = "Preferences_Activate_UC_LoginError";

        public bool GetActivationInfo(string accessCode, ref string resultXML, ref string errorMessage)
        {
            resultXML = string.Empty;
            errorMessage = REFUSED_ACCESS_CODE;
            return false;
        }

        public bool FetchUserSubscriptionsDetails(string userName, string hashedPassword, ref string resultXML, ref string errorMessage)
        {
            resultXML = string.Empty;
            errorMessage = REFUSED_LOGIN;
            return false;
        }

        public bool StartActivation(string accessCode, ref string errorMessage)
        {
            errorMessage = REFUSED_ACCESS_CODE;
            return false;
        }

        public bool UpdateCustomerInfo(string accessCode, string email, string phone, ref string errorMessage)
        {
            errorMessage = REFUSED_ACCESS_CODE;
            return false;
        }

        public bool RecordTowerDataHit(string accessCode, string count, ref string errorMessage)
        {
            errorMessage = REFUSED_ACCESS_CODE;
            return false;
        }
    }
}
