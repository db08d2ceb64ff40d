/*
 * Holds one recipient of a tracked email. It is serialized with snake_case keys inside the
 * to_contacts list of EmailParseAPI.
 */
using Newtonsoft.Json;

namespace CommonService
{
    public class Contact
    {
        [JsonProperty(PropertyName = "email_address")]
        public string EmailAddress { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }
    }
}
