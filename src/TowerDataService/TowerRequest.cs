/*
 * Holds the e-mail, validation, correction and timeout-in-seconds options that
 * TowerService.Call_API turns into a query string.
 */
namespace TowerDataService
{
    public class TowerRequest
    {
        public string LicenceKey { get; set; }
        public string EmailAddress { get; set; }
        public ValidateEmail Validate_Email;
        public bool CorrectEmail { get; set; }
        public int TimeOut { get; set; }
    }
}
