/*
 * Drives NewCentralApiClient against CentralApi, a local HTTP server. The server's handler maps
 * each request path to a status and a JSON reply, and the tests read each request back as method,
 * path, authorization header and body. One test checks that the client logs in with a form post
 * once, reuses the bearer token for both the synchronous and the asynchronous force call, and
 * reads the company from the result. The other checks how an error result and a refused login
 * become NewCentralApliException codes.
 */
using System;
using System.Threading;
using NewCentralApiClient.Models;
using NewCentralApiClient.Support;
using Xunit;

namespace NewCentralApiClient.Tests
{
    public class NewCentralApiClientTests
    {
        /// <summary>
        /// Login reply the handler returns for the login path; its access_token tk1 is the token
        /// the later requests are expected to carry as Bearer tk1.
        /// </summary>
        const string Login = "{\"access_token\":\"tk1\",\"token_type\":\"Bearer\",\"expires_in\":3600000}";

        /// <summary>
        /// Packs a status code and a JSON body into the pair the CentralApi handler returns for a
        /// path.
        /// </summary>
        static Tuple<int, string> Reply(int status, string json) { return Tuple.Create(status, json); }

        [Fact]
        public void LogsInOnceThenForcesTheCompanyWithTheBearerToken()
        {
            // Any path other than the login one gets a result 0 reply holding company C1 with one
            // contract K1 at rate BAR.
            using (var api = new CentralApi(path => path == "/central/login" ? Reply(200, Login)
                : Reply(200, "{\"result\":0,\"value\":{\"code\":\"C1\",\"name\":\"Acme\",\"contracts\":[{\"code\":\"K1\",\"rateCode\":\"BAR\"}]}}")))
            {
                // The password contains an ampersand, so the login body shows it form-encoded: p&w
                // is sent as p%26w.
                var client = new NewCentralApiClient { Url = api.Url, UserName = "ana", Password = "p&w" };
                var model = new CompanyBasicModel { Code = "C1", Name = "Acme", Contracts = new[] { new ContractBasicModel { Code = "K1", RateCode = "BAR" } } };

                CompanyBasicModel first = client.ForceExisting("H1", "C1", model, CancellationToken.None);
                // The asynchronous form is waited on through Result and reuses the token from the
                // first call, which is why three requests are expected: one login and two PUTs.
                CompanyBasicModel second = client.ForceExistingAsync("H1", "C1", model, CancellationToken.None).Result;

                Assert.Equal("Acme", first.Name);
                Assert.Equal("BAR", second.Contracts[0].RateCode);
                Assert.Equal(3, api.Requests.Count);
                // Login is a POST with no authorization header and a form body carrying user,
                // password and grant_type password.
                Assert.Equal(new[] { "POST", "/central/login", null, "username=ana&password=p%26w&grant_type=password" }, api.Requests[0]);
                // The first three recorded fields, joined by spaces, give method, path with the
                // hotel and company codes, and the bearer header; the fourth, the JSON body, is
                // checked for the contract's rateCode next.
                Assert.Equal("PUT /central/api/H1/companies/C1/force Bearer tk1", string.Join(" ", api.Requests[1], 0, 3));
                Assert.Contains("\"rateCode\":\"BAR\"", api.Requests[1][3]);
                Assert.Equal("/central/api/H1/companies/C1/force", api.Requests[2][1]);
            }
        }

        [Fact]
        public void AnErrorResultThrowsItsCodeAndAFailedLoginThrows997()
        {
            using (var api = new CentralApi(path => path == "/central/login" ? Reply(200, Login)
                : Reply(200, "{\"result\":1,\"error\":{\"code\":\"404\",\"message\":\"No hotel H9\"}}")))
            {
                var client = new NewCentralApiClient { Url = api.Url, UserName = "ana", Password = "pw" };
                // A reply with result 1 throws, taking ErrorCode from error.code and Message from
                // error.message.
                var e = Assert.Throws<NewCentralApliException>(() => client.ForceExisting("H9", "C1", new CompanyBasicModel(), CancellationToken.None));
                Assert.Equal("404", e.ErrorCode);
                Assert.Equal("No hotel H9", e.Message);
            }
            // Every path answers 401 here, so the login itself fails.
            using (var api = new CentralApi(path => Reply(401, "{}")))
            {
                var client = new NewCentralApiClient { Url = api.Url, UserName = "ana", Password = "bad" };
                var e = Assert.Throws<NewCentralApliException>(() => client.Login(CancellationToken.None));
                Assert.Equal(ResponseSupportActions.ERROR_NOLOGIN_CODE, e.ErrorCode);
                // Only the login request is made: a refused login is not retried and no API call
                // follows it.
                Assert.Single(api.Requests);
            }
        }
    }
}
