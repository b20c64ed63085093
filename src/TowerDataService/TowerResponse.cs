/*
 * Plain data holder with a response-level status code and description plus a nested Email result;
 * it has no behaviour of its own.
 */
namespace TowerDataService
{
    public class TowerResponse
    {
        public Email email { set; get; }
        public int status_code { set; get; }
        public string status_desc { set; get; }

        /// <summary>
        /// Email carries its own status_code and status_desc, separate from the outer ones.
        /// </summary>
        public class Email
        { 
            public string[] corrections {set; get;}
            public bool ok {set; get;}
            public int validation_level { set; get; }
            public int status_code { set; get; }
            public string status_desc { set; get; }
            public string address { get; set; }
            public string username { get; set; }
            public string domain { get; set; }

        }

    }
}
