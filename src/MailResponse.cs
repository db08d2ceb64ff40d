/*
 * Parsed emails/track reply. GetEncodedEmailBody reads only its email_body field.
 */
using Newtonsoft.Json;

namespace CommonService
{
    public class MailResponse
    {
        [JsonProperty(PropertyName = "email_body")]
        public string EmailBody { get; set; }

        public int Id { get; set; }
    }
}
