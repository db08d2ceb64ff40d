/*
 * Runs the RemoteService calls once, in order: it registers an Outlook account from the four
 * command-line arguments and logs in before and after the confirmation call. It then asks for a
 * password reset, reads the licence state and sends one mail with two contacts for tracking,
 * printing each result to the console. The licence and tracking calls take the API key returned by
 * registration, so CreateUser has to come first.
 */
using System;
using System.Collections.Generic;
using CommonService;
using CommonUtility;

namespace Example
{
    /// <summary>
    /// Does a mail plug-in's part: registers, logs in, confirms, checks the trial and tracks one mail.
    /// Usage: dotnet run --project example -- EMAIL "FULL NAME" COMPANY PASSWORD
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Fewer than four arguments throws IndexOutOfRangeException here, before any remote
            // call is made.
            string email = args[0], fullName = args[1], company = args[2], password = args[3];

            NewAccount account = RemoteService.CreateUser(email, fullName, company, PluginVender.Outlook);
            Console.WriteLine("Registered: " + account.FullName + " <" + account.Email + "> app " + account.App + ", API key " + account.APIKey);

            PrintAccounts(RemoteService.Login(email, password, PluginVender.Outlook));
            Console.WriteLine("Confirmation: " + RemoteService.ConfirmEmail(email));
            PrintAccounts(RemoteService.Login(email, password, PluginVender.Outlook));
            RemoteService.ForgetPassword(email);
            Console.WriteLine("Password reset mail sent to " + email);

            CommonService.Enitity.LicenseInfo licence = RemoteService.GetLicenseValidationinfo(account.APIKey);
            Console.WriteLine("Licence: trial " + licence.Trail + ", active " + licence.Active + ", expired trial " + licence.ExpiredTrial
                + ", days left " + licence.DaysLeft + ", over due " + licence.OverDues + ", billing access " + licence.BillingAccess);

            var mail = new EmailParseAPI
            {
                EmailBody = "<p>Hello from " + fullName + "</p>",
                Subject = "Tracked mail",
                Contacts = new List<Contact>
                {
                    new Contact { EmailAddress = "first@example.org", FirstName = "First", LastName = "Contact" },
                    new Contact { EmailAddress = "second@example.org", FirstName = "Second", LastName = "Contact" }
                }
            };
            using (var response = RemoteService.ProcessRequest(mail, account.APIKey))
            {
                // The cast prints the numeric code, such as 200, rather than the enum name OK.
                Console.WriteLine("Tracking: HTTP " + (int)response.StatusCode);
                // This is read inside the using block, because the response stream is closed once
                // the response is disposed.
                Console.WriteLine("Tracked body: " + RemoteService.GetEncodedEmailBody(response));
            }
        }

        private static void PrintAccounts(AccountDetail detail)
        {
            foreach (AccountInfo info in detail.accountInfo)
            {
                Console.WriteLine("Account " + info.AccountId + ": active " + info.IsActive + ", login " + info.LoginUrl);
            }
        }
    }
}
