/*
 * JalriZo's Serializer and Service (JSON and XML requests) against stubs/rest_stub.py.
 */
using System;
using System.Linq;
using JalriZo;
using JalriZo.Helper;
using JalriZo.Models;
using Xunit;

namespace GarvaRix.Tests
{
    public class JalriZoTests
    {
        /// <summary>
        /// Builds the same transfer each time, with only the amount varying; the tests use 12.5 to
        /// be stored, 1 to be refused for lack of a token, and 0 to be refused by the server.
        /// </summary>
        private static TransferModel Transfer(decimal amount)
        {
            return new TransferModel { TRNUID = "T1", PMTRQ = new PMTRQ { PMTTYPE = "TRANSFER", DOC_NUM = "7",
                SENDER_ACC = "GE00TB0000000000000001", RECEIVER_ACC = "GE00BG0000000000000002", AMOUNT = amount, CCY = "GEL", DESCRIP = "Rent" } };
        }

        private static string Login(string password)
        {
            ResponseModel<TokenModel> login = Service.SendRequest<ResponseModel<TokenModel>>("Login/Token",
                new LoginModel { UserName = "demo", Password = password }, null, RequestTypeEnum.POST);
            // Returns null whenever the status is not Success, so a refused login shows up as a
            // null token (asserted in RefusedLoginTransferAndMissingToken) and is not an
            // exception.
            return login.Status == ResponseStatusEnum.Success ? login.Data.AccessToken : null;
        }

        [Fact]
        public void LoginTransferAndStatement()
        {
            // Round-trips the model through Serializer before any server starts, so the decimal
            // amount must survive serialization unchanged.
            Assert.Equal(12.5m, Serializer.Deserialize<TransferModel>(Serializer.Serialize(Transfer(12.5m))).PMTRQ.AMOUNT);
            using (StubServer server = new StubServer("rest_stub.py"))
            {
                // BASE_URL is static and shared by every request, which is why the assembly turns
                // off parallel test runs; each test points it at its own server's port.
                Service.BASE_URL = server.Url;
                string token = Login("demo123");

                ResponseModel sent = Service.SendRequesXML<TransferModel, ResponseModel>("Transfer", Transfer(12.5m), token, RequestTypeEnum.POST);
                Assert.Equal(ResponseStatusEnum.Success, sent.Status);
                // Exactly one record must reach the server's stored.log, and its AMOUNT field must
                // read "12.5".
                Assert.Equal("12.5", (string)server.Stored().Single()["AMOUNT"]);

                StatementModel statement = Service.SendRequesXML<StatementRequestModel, StatementModel>("Statement",
                    new StatementRequestModel { AccountNumber = "GE00TB0000000000000001", StartDate = new DateTime(2026, 12, 11), EndDate = new DateTime(2026, 12, 20) },
                    token, RequestTypeEnum.POST);
                // The two document numbers come from the bank_data files copied for this server
                // and must arrive in this order.
                Assert.Equal(new[] { "102", "104" }, statement.PMT.PMTINFO.Select(r => r.DOC_NUM));
            }
        }

        [Fact]
        public void RefusedLoginTransferAndMissingToken()
        {
            using (StubServer server = new StubServer("rest_stub.py"))
            {
                Service.BASE_URL = server.Url;
                Assert.Null(Login("wrong"));
                // Assert.Throws matches the exact type, so a request without a token must throw a
                // plain Exception and not a subclass.
                Assert.Throws<Exception>(() => Service.SendRequesXML<TransferModel, ResponseModel>("Transfer", Transfer(1m), null, RequestTypeEnum.POST));

                // The second login runs inline so that this refusal comes from the zero amount and
                // not from a missing token.
                ResponseModel refused = Service.SendRequesXML<TransferModel, ResponseModel>("Transfer", Transfer(0m), Login("demo123"), RequestTypeEnum.POST);
                Assert.Equal(ResponseStatusEnum.Error, refused.Status);
                // Neither refused transfer may be stored; with no stored.log at all, Stored()
                // gives an empty list.
                Assert.Empty(server.Stored());
            }
        }
    }
}
