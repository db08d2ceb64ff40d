/*
 * Request body that ProcessRequest serializes to JSON and posts to emails/track. It carries the
 * email body, subject line and recipient contacts.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonService
{
    public class EmailParseAPI
    {
        [JsonProperty(PropertyName = "email_body")]
        public string EmailBody { get; set; }

        [JsonProperty(PropertyName = "subject_line")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "to_contacts")]
        public List<Contact> Contacts { get; set; }
    }
}
