using System;
using System.Configuration;
using System.Net;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace TowerDataService
{
    // ReSharper disable once InconsistentNaming
    public class TowerService
    {
        /// <summary>
        /// The service's address: appSettings TowerDataUrl when set, else the public service. It is
        /// read once, before System.Web is used: under Mono, HttpUtility replaces the configuration
        /// system and appSettings read after that come back empty.
        /// </summary>
        private static readonly string ServiceUrl = ConfigurationManager.AppSettings["TowerDataUrl"] ?? "http://api10.towerdata.com/person?";

        // ReSharper disable once InconsistentNaming
        public static TowerResponse Call_API(string licenceKey, TowerRequest objRequest)
        {
            string strUrl = ServiceUrl;
            strUrl = strUrl + "license=" + licenceKey;

            if (!String.IsNullOrEmpty(objRequest.EmailAddress)) strUrl = strUrl + "&email=" + HttpUtility.UrlEncode(objRequest.EmailAddress);

            string validate = String.Empty;
            const string item = "+";

            if (objRequest.Validate_Email != 0)
                validate = validate + item + objRequest.Validate_Email;

            if (!String.IsNullOrEmpty(validate))
            {
                validate = validate.ToLower().Replace("_", "-");

                if (validate[0] == '+') validate = validate.Remove(0, 1);
                strUrl = strUrl + "&validate=" + validate;
            }

            if (objRequest.CorrectEmail)
                strUrl += "&correct=email";

            var webRequest  = (HttpWebRequest)WebRequest.Create(strUrl);
            // TimeOut is in seconds; 0 keeps the request's default.
            if (objRequest.TimeOut > 0) webRequest.Timeout = objRequest.TimeOut * 1000;
            string mainData;
            using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                // The charset the reply names, else Windows-1252.
                Encoding encode = String.IsNullOrEmpty(webResponse.CharacterSet) ? Encoding.GetEncoding(1252) : Encoding.GetEncoding(webResponse.CharacterSet);
                using (var readStream  = new StreamReader(webResponse.GetResponseStream(), encode))
                {
                    mainData = readStream.ReadToEnd();
                }
            }

            var serializer     = new JavaScriptSerializer();
            TowerResponse resVal;
            try
            {
                resVal = serializer.Deserialize<TowerResponse>(mainData);
            }
            catch (Exception ex)
            {
                throw new FormatException("The response from the server could not be read.", ex);
            }

            return resVal;
        }
    }
}
