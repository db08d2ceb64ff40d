using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CommonUtility;
using Microsoft.AspNetCore.Builder;
using RemoteApi;
using Xunit;

namespace CommonService.Tests
{
    /// <summary>
    /// Hosts the remote API stand-in on a free loopback port and points RemoteService at it.
    /// </summary>
    public class RemoteApiFixture : IDisposable
    {
        private readonly WebApplication app = RemoteApiHost.Start("http://127.0.0.1:0");

        public RemoteApiFixture()
        {
            Environment.SetEnvironmentVariable("REMOTE_SERVICE_URL", app.Urls.First() + "/v1/");
        }

        public void Dispose()
        {
            app.StopAsync().Wait();
        }
    }

    /// <summary>
    /// The name must match the Collection attribute on the tests, so they all share one fixture and
    /// run one at a time.
    /// </summary>
    [CollectionDefinition("RemoteApi")]
    public class RemoteApiCollection : ICollectionFixture<RemoteApiFixture>
    {
    }

    [Collection("RemoteApi")]
    public class RemoteServiceTests
    {
        private static NewAccount Register(string email)
        {
            return RemoteService.CreateUser(email, "Test User", "Test Co", PluginVender.Outlook);
        }

        private static AccountInfo LoginSingle(string email)
        {
            // Assert.Single fails unless exactly one account comes back, so each email is
            // registered only once.
            return Assert.Single(RemoteService.Login(email, "secret", PluginVender.Outlook).accountInfo);
        }

        [Fact]
        public void CreateUser_ReturnsTheRegisteredAccount()
        {
            NewAccount account = Register("register@example.org");

            Assert.Equal("Test User", account.FullName);
            Assert.Equal("register@example.org", account.Email);
            Assert.Equal("Outlook", account.App);
            Assert.False(string.IsNullOrEmpty(account.APIKey));
        }

        [Fact]
        public void Login_MapsTheEmailKeyToAccountInfo_AndThrowsForAnUnknownEmail()
        {
            NewAccount account = Register("login@example.org");

            Assert.Equal(account.APIKey, LoginSingle("login@example.org").ContactAPIKey);
            NewAccount mixedCase = Register("Login.Case@Example.org");
            Assert.Equal(mixedCase.APIKey, LoginSingle("login.case@example.org").ContactAPIKey);
            Assert.Throws<WebException>(() => RemoteService.Login("nobody@example.org", "secret", PluginVender.Outlook));
        }

        [Fact]
        public void ConfirmEmail_ActivatesTheAccount_AndThrowsForAnUnknownEmail()
        {
            Register("confirm@example.org");
            Assert.False(LoginSingle("confirm@example.org").IsActive);

            Assert.Contains("confirm@example.org", RemoteService.ConfirmEmail("confirm@example.org"));
            Assert.True(LoginSingle("confirm@example.org").IsActive);
            Assert.Throws<WebException>(() => RemoteService.ConfirmEmail("unknown@example.org"));
        }

        [Fact]
        public void ForgetPassword_SendsTheConfirmation()
        {
            Register("forget@example.org");

            RemoteService.ForgetPassword("forget@example.org");

            Assert.True(LoginSingle("forget@example.org").IsActive);
        }

        [Fact]
        public void GetLicenseValidationinfo_RefusesTheTrial_AndFallsBackForAnUnknownKey()
        {
            var licence = RemoteService.GetLicenseValidationinfo(Register("licence@example.org").APIKey);
            Assert.False(licence.Active);
            Assert.True(licence.ExpiredTrial);

            var unknown = RemoteService.GetLicenseValidationinfo("no-such-key");
            Assert.False(unknown.Trail || unknown.Active || unknown.ExpiredTrial || unknown.OverDues || unknown.BillingAccess);
            Assert.Equal(0, unknown.DaysLeft);
        }

        [Fact]
        public void ProcessRequest_TracksTheMail_AndReturnsTheErrorResponseForAWrongKey()
        {
            var mail = new EmailParseAPI
            {
                EmailBody = "<p>Grüße, café — naïve</p>",
                Subject = "Tracked",
                Contacts = new List<Contact> { new Contact { EmailAddress = "to@example.org", FirstName = "To", LastName = "Contact" } }
            };

            using (HttpWebResponse response = RemoteService.ProcessRequest(mail, Register("track@example.org").APIKey))
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                string body = RemoteService.GetEncodedEmailBody(response);
                Assert.StartsWith(mail.EmailBody + "<img ", body);
            }
            // Unlike Login, a refused key yields the 401 response itself instead of an exception.
            using (HttpWebResponse refused = RemoteService.ProcessRequest(mail, "no-such-key"))
            {
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            }
        }
    }
}
