// Stand-in for the remote web API that CommonService.RemoteService calls. It keeps accounts and
// tracked mails in memory, and always refuses a licence.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RemoteApi
{
    public static class RemoteApiHost
    {
        private record Account(int AccountId, string Email, string FullName, string Company, string App, string ApiKey);

        private record Contact(string EmailAddress, string FirstName, string LastName);

        private record Mail(string EmailBody, string SubjectLine, List<Contact> ToContacts);

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").WaitForShutdown();
        }

        /// <summary>
        /// Starts the stand-in on the given address, with an empty store, and returns the running app.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var accounts = new List<Account>();
            var confirmed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var mails = new List<Mail>();

            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower);
            var app = builder.Build();
            app.Urls.Add(url);

            Account FindByKey(HttpRequest request)
            {
                string key = request.Headers["x-api-key"];
                return accounts.FirstOrDefault(a => a.ApiKey == key);
            }

            List<Account> OwnedBy(string email)
            {
                return accounts.Where(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)).ToList();
            }

            app.MapPost("/v1/new_registration", (HttpRequest request) =>
            {
                var form = request.Form;
                if (string.IsNullOrEmpty(form["request_email"]))
                {
                    return Results.BadRequest();
                }
                lock (accounts)
                {
                    var account = new Account(accounts.Count + 1, form["request_email"], form["request_full_name"],
                        form["request_company"], form["request_app"], Guid.NewGuid().ToString("N"));
                    accounts.Add(account);
                    return Results.Json(new { account.FullName, account.Email, account.ApiKey, account.App });
                }
            });

            app.MapPost("/v1/user_lookup", (HttpRequest request) =>
            {
                string email = request.Form["request_user"];
                lock (accounts)
                {
                    var owned = OwnedBy(email);
                    if (owned.Count == 0 || string.IsNullOrEmpty(request.Form["request_pass"]))
                    {
                        return Results.Unauthorized();
                    }
                    var list = owned.Select(a => new
                    {
                        a.AccountId,
                        ContactApiKey = a.ApiKey,
                        LoginUrl = $"{request.Scheme}://{request.Host}/login/{a.AccountId}",
                        IsActive = confirmed.Contains(email)
                    }).ToList();
                    return Results.Json(new Dictionary<string, object> { [owned[0].Email] = list });
                }
            });

            app.MapPost("/v1/send_confirmation", (HttpRequest request) =>
            {
                string email = request.Form["request_user"];
                lock (accounts)
                {
                    if (OwnedBy(email).Count == 0)
                    {
                        return Results.NotFound();
                    }
                    confirmed.Add(email);
                    return Results.Json(new { ConfirmationSentTo = email });
                }
            });

            app.MapGet("/v1/trial_status.json", (HttpRequest request) =>
            {
                lock (accounts)
                {
                    if (FindByKey(request) == null)
                    {
                        return Results.Unauthorized();
                    }
                }
                return Results.Json(new { Trial = true, Active = false, ExpiredTrial = true, DaysLeft = 0, OverDue = false, BillingAccess = false });
            });

            app.MapPost("/v1/emails/track", (HttpRequest request, Mail mail) =>
            {
                lock (accounts)
                {
                    if (FindByKey(request) == null)
                    {
                        return Results.Json(new { Error = "invalid api key" }, statusCode: StatusCodes.Status401Unauthorized);
                    }
                    mails.Add(mail);
                    int id = mails.Count;
                    string image = $"<img src=\"{request.Scheme}://{request.Host}/v1/emails/open/{id}\" width=\"1\" height=\"1\" />";
                    return Results.Json(new { EmailBody = mail.EmailBody + image, Id = id });
                }
            });

            app.Start();
            return app;
        }
    }
}
