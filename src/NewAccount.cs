/*
 * Deserialized reply from new_registration that CreateUser returns. It carries the registered
 * name, email, app name and the api_key issued for the account.
 */
using Newtonsoft.Json;

namespace CommonService
{
    public class NewAccount
    {
        [JsonProperty(PropertyName = "full_name")]
        public string FullName { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "api_key")]
        public string APIKey { get; set; }

        [JsonProperty(PropertyName = "app")]
        public string App { get; set; }
    }
}
