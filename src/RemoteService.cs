/*
 * Wraps HTTP calls to a remote account and email-tracking service rooted at BaseUrl.
 * ProcessRequest posts a tracked email as JSON with an x-api-key header and returns the raw
 * response, and GetEncodedEmailBody then pulls the email body from it. Login and CreateUser send
 * form posts through PerformPostOperion and parse the reply with ParseContent, while ConfirmEmail
 * returns its reply as raw text. GetLicenseValidationinfo fetches license status with a GET. Every
 * method that connects first sets the process-wide ServicePointManager protocol to TLS 1.2.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using CommonUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;

namespace CommonService
{
    public class RemoteService
    {
        /// <summary>
        /// Read once when the class is first used, with a fallback when REMOTE_SERVICE_URL is
        /// unset. Endpoint names are appended directly, so the value must end with a slash.
        /// </summary>
        private static readonly string BaseUrl = Environment.GetEnvironmentVariable("REMOTE_SERVICE_URL") ?? "https://api.evrazo.com/v1/";

        #region API Call

        public static HttpWebResponse ProcessRequest(EmailParseAPI prameter, string apiKey)
        {
            // Serialization runs before the try block, so an error here reaches the caller instead
            // of producing null.
            string postData = JsonConvert.SerializeObject(prameter);

            try
            {
                string url = BaseUrl + "emails/track";
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                HttpWebRequest Http = (HttpWebRequest)WebRequest.Create(url);
                var data = Encoding.UTF8.GetBytes(postData);

                Http.Method = "POST";
                Http.Headers.Add("x-api-key", apiKey);
                Http.ContentType = "Application/json";
                // Set to the UTF-8 byte count rather than the string length, so non-ASCII text is
                // sent in full.
                Http.ContentLength = data.Length;
                using (var stream = Http.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return (HttpWebResponse)Http.GetResponse();
            }
            catch (WebException err)
            {
                // An HTTP error status still yields the server's response here. When no reply
                // arrived at all, as on a connection failure, err.Response is null and so is the
                // result. Any other exception falls through to the null return below.
                return (HttpWebResponse)err.Response;
            }
            catch (Exception)
            {
            }
            
            return null;
        }

        /// <summary>
        /// Posts the email, password and product name as form fields to user_lookup and converts
        /// the reply into an AccountDetail.
        /// </summary>
        public static AccountDetail Login(string emailAddress, string password, PluginVender vender)
        {
            AppLogger.Info("logging to " + vender.ToString() + " having user email "+ emailAddress);
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("request_user", emailAddress);
            nameValueCollection.Add("request_pass", password);
            nameValueCollection.Add("request_product", vender.ToString());
            
            string json = PerformPostOperion("user_lookup", nameValueCollection);
            //Since AccountDetail in not list it not parsing correctly - so renaming the email key (in the server's letter case) to accountInfo to get proper result
            JObject reply = ParseContent<JObject>(json);
            JProperty emailKey = reply?.Property(emailAddress, StringComparison.OrdinalIgnoreCase);
            emailKey?.Replace(new JProperty("accountInfo", emailKey.Value));
            // Null when ParseContent yields null, for instance on an empty reply.
            return reply?.ToObject<AccountDetail>();
        }

        /// <summary>
        /// Posts four form fields to new_registration and parses the reply. Network errors from
        /// PerformPostOperion are not caught here.
        /// </summary>
        public static NewAccount CreateUser(string email, string fullName, string company, PluginVender vender)
        {
            AppLogger.Info("Creating new user to " + vender.ToString() + " having user email: " + email + " Company: "+ company + " & fullName:" + fullName);

            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("request_full_name", fullName);
            nameValueCollection.Add("request_email", email);
            nameValueCollection.Add("request_company", company);
            nameValueCollection.Add("request_app", vender.ToString());

            var json = PerformPostOperion("new_registration", nameValueCollection);

            return ParseContent<NewAccount>(json);
        }

        /// <summary>
        /// Returns the response text unparsed.
        /// </summary>
        public static string ConfirmEmail(string emailAdress)
        {
            NameValueCollection nameValueCollection = new NameValueCollection();
            nameValueCollection.Add("request_user", emailAdress);
            return PerformPostOperion("send_confirmation", nameValueCollection);
        }

        /// <summary>
        /// Reuses ConfirmEmail and discards its reply text.
        /// </summary>
        public static void ForgetPassword(string emailAddress) 
        {
            AppLogger.Info("Sending Email for Forget Password to " + emailAddress);
            ConfirmEmail(emailAddress);
        }

        /// <summary>
        /// UploadValues sends the fields form-urlencoded, and the reply bytes are decoded as UTF-8.
        /// Nothing is caught, so a WebException for an error status or a network failure reaches
        /// the caller.
        /// </summary>
        private static string PerformPostOperion(string endpoint, NameValueCollection nameValueCollection)
        {
            string json = "";
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var client = new WebClient())
            {
                var remoteUrl = new Uri(BaseUrl + endpoint);

                var response = client.UploadValues(remoteUrl, "POST", nameValueCollection);

                json = Encoding.UTF8.GetString(response);
            }
            return json;
        }

        /// <summary>
        /// Download and parse failures are logged rather than thrown, leaving the default
        /// LicenseInfo. Only a reply that deserializes to null makes this return null.
        /// </summary>
        public static CommonService.Enitity.LicenseInfo GetLicenseValidationinfo(string apikey)
        {
            CommonService.Enitity.LicenseInfo licenseInfo = new CommonService.Enitity.LicenseInfo();
            AppLogger.Info("Getting license detail");
            string endpoint = BaseUrl + "trial_status.json";
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                using (var client = new WebClient())
                {
                    // The same x-api-key header that ProcessRequest uses, here sent on a GET.
                    client.Headers.Add("x-api-key", apikey);
                    string json = client.DownloadString(endpoint);
                    licenseInfo = ParseContent<CommonService.Enitity.LicenseInfo>(json);
                    AppLogger.Info("Got license details");
                }
            }
            catch (Exception ex)
            {
                AppLogger.Error("Failed to get License details", ex);
            }
            return licenseInfo;

        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Malformed JSON throws to the caller.
        /// </summary>
        private static T ParseContent<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }

        /// <summary>
        /// Expects a non-null response whose body is a JSON object, and reads that body to the end.
        /// A null response, which ProcessRequest can return, throws here.
        /// </summary>
        public static string GetEncodedEmailBody(HttpWebResponse response)
        {
            string data = new StreamReader(response.GetResponseStream()).ReadToEnd();

            MailResponse info = JsonConvert.DeserializeObject<MailResponse>(data);

            return info.EmailBody;
        }
        #endregion

    }
}
