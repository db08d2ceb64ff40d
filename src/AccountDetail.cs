/*
 * Holds the account list that Login fills after renaming the reply's email key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonService
{
    public class AccountDetail
    {
        public List<AccountInfo> accountInfo { get; set; }
    }
}
