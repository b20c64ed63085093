// Stand-in for the e-mail validation service that TowerDataService.TowerService.Call_API asks.
// Usage: TowerData.exe http://127.0.0.1:PORT/ ; it answers person?license=...&email=... with the
// JSON that TowerResponse reads, worked out from the request by a syntax check of the address.
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace TowerData
{
    public class Program
    {
        private const int STATUS_OK = 10;
        private const int STATUS_MISSING_INPUT = 400;
        private const int EMAIL_VALID = 50;
        private const int EMAIL_INVALID = 400;

        public static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine("Listening on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string reply = new JavaScriptSerializer().Serialize(
                    Answer(context.Request.QueryString["license"], context.Request.QueryString["email"]));
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static object Answer(string license, string email)
        {
            if (string.IsNullOrEmpty(license) || string.IsNullOrEmpty(email))
            {
                return new { status_code = STATUS_MISSING_INPUT, status_desc = "License and email are required" };
            }
            bool ok = Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[A-Za-z]{2,}$");
            int at = email.IndexOf('@');
            return new
            {
                status_code = STATUS_OK,
                status_desc = "OK",
                email = new
                {
                    ok = ok,
                    validation_level = 1,
                    status_code = ok ? EMAIL_VALID : EMAIL_INVALID,
                    status_desc = ok ? "Valid syntax" : "Invalid syntax",
                    address = email,
                    username = at < 0 ? email : email.Substring(0, at),
                    domain = at < 0 ? string.Empty : email.Substring(at + 1),
                    corrections = new string[0]
                }
            };
        }
    }
}
