/*
 * The communicator's jobs through Communication.SendAndReceive, against stubs/bank_soap_stub.py:
 * statement download, single and bulk payments, and the change-password dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace GarvaRix.Tests
{
    /// <summary>
    /// Each test starts its own stub server. Some tests also write per-user registry values, which
    /// outlive the test run.
    /// </summary>
    public class CommunicationTests
    {
        private const string Account = "GE00TB0000000000000001";

        /// <summary>
        /// Reads DorvotroBank.xml from the folder and runs one SendAndReceive with user "demo" and
        /// DG Pass "1111". It collects every TBCConnectionEvent in the order raised, and tests
        /// check the last one. Passing an existing Communication subscribes one more handler to it,
        /// so lists from earlier calls keep receiving events too.
        /// </summary>
        private static List<TBCConnectionArgs> Send(StubServer server, string password, string folder,
                                                    string from = "2026-12-11", string to = "2026-12-31", Communication communication = null)
        {
            DataSet dataSet = new DataSet();
            new JalriZo.GetSourceXML().ReadData(Path.Combine(folder, "DorvotroBank.xml"), ref dataSet);
            List<TBCConnectionArgs> events = new List<TBCConnectionArgs>();
            communication = communication ?? new Communication();
            communication.TBCConnectionEvent += (s, e) => events.Add(e);
            communication.SendAndReceive("demo", password, "1111", server.Url, dataSet, DateTime.Parse(from), DateTime.Parse(to), folder,
                                       new DataTable("Record"), new DataTable("Balance"), new DataTable("Rate"));
            return events;
        }

        /// <summary>
        /// Writes both values as registry strings under the current user. Tests that read a
        /// statement set them first, since values from an earlier test would otherwise remain.
        /// </summary>
        private static void Settings(string pageSize, string sortByDate)
        {
            Registry.SetValue("HKEY_CURRENT_USER\\DorvotroAccounting", "GarvaRix_pageSize", pageSize);
            Registry.SetValue("HKEY_CURRENT_USER\\DorvotroAccounting", "GarvaRix_SortByDate", sortByDate);
        }

        /// <summary>
        /// Returns the Doc column of the Record rows in file order. It throws if
        /// DorvotroBankResult.xml is missing, so the no-output test checks File.Exists instead.
        /// </summary>
        private static string[] Documents(string folder)
        {
            DataSet result = new DataSet();
            result.ReadXml(Path.Combine(folder, "DorvotroBankResult.xml"));
            return result.Tables["Record"].Rows.Cast<DataRow>().Select(r => r["Doc"].ToString()).ToArray();
        }

        /// <summary>
        /// The DG Pass box is found by its Name, set in FormDGPass.InitializeComponent. Setting
        /// DialogResult on a modal form closes it with that answer.
        /// </summary>
        private static void Close(Form form, DialogResult answer, string code = "")
        {
            if (form.Controls.ContainsKey("textBoxDGPass")) form.Controls["textBoxDGPass"].Text = code;
            form.DialogResult = answer;
        }

        /// <summary>
        /// With page size 2 and three documents, exactly one extra DG Pass prompt is expected. The
        /// expected order 102, 103, 101 differs from document order, so the test shows that sorting
        /// by date took place.
        /// </summary>
        [Fact]
        public void StatementDownloadsEveryPageAndSortsByDate()
        {
            Settings("2", "True");
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", "Statement", Account);
                List<TBCConnectionArgs> events = null;
                List<Form> shown = Dialogs.Answer(() => events = Send(server, "demo123", folder), f => Close(f, DialogResult.OK, "2222"));

                Assert.Single(shown.OfType<FormDGPass>());
                Assert.Equal(new[] { "102", "103", "101" }, Documents(folder));
                Assert.Equal("ResultCode:OK", events.Last().ErrorDescription);
                Assert.Equal(0, events.Last().RetCode);
            }
        }

        /// <summary>
        /// Cancelling the prompt for the next page keeps the two documents already received, in the
        /// order they came. The run still ends with ResultCode:OK.
        /// </summary>
        [Fact]
        public void StatementCancelledAtNextPageKeepsFirstPageUnsorted()
        {
            Settings("2", "False");
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", "Statement", Account);
                List<TBCConnectionArgs> events = null;
                Dialogs.Answer(() => events = Send(server, "demo123", folder), f => Close(f, DialogResult.Cancel));

                Assert.Equal(new[] { "101", "102" }, Documents(folder));
                Assert.Equal("ResultCode:OK", events.Last().ErrorDescription);
            }
        }

        /// <summary>
        /// Page size 700 keeps the request to one page. A rejected login must give RetCode 1, pass
        /// the fault text through, and leave no result file.
        /// </summary>
        [Fact]
        public void StatementWithWrongPasswordReportsTheFaultAndWritesNothing()
        {
            Settings("700", "True");
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", "Statement", Account);
                List<TBCConnectionArgs> events = Send(server, "wrong", folder);

                Assert.Equal(1, events.Last().RetCode);
                Assert.Contains("Authentication failed", events.Last().ErrorDescription);
                Assert.False(File.Exists(Path.Combine(folder, "DorvotroBankResult.xml")));
            }
        }

        /// <summary>
        /// The rows are expected to map as follows. The one with "T/C100321456" becomes a treasury
        /// order, and the TB receiver becomes a within-bank order. "gel " still counts as national
        /// currency, and USD and EUR become foreign orders. From "ACME / Main St 1" and "ACME/Main
        /// St 1" the name comes out as ACME in both cases. The fourth row's account with a USD
        /// suffix is expected to be stored as Account with currency USD.
        /// </summary>
        [Fact]
        public void SinglePaymentsAreSortedIntoTheFourOrderKinds()
        {
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", "PaymentGEL", "",
                    Source.Row("1", Account, "GE00BG0000000000000009", "10.00", "GEL", "T/C100321456"),
                    Source.Row("2", Account, "GE00TB0000000000000002", "20.00", "GEL"),
                    Source.Row("3", Account, "GE00BG0000000000000002", "30.00", "gel "),
                    Source.Row("4", Account + "USD", "GE00BG0000000000000003", "40.00", "USD", "", "ACME / Main St 1"),
                    Source.Row("5", Account, "GE00BG0000000000000004", "50.00", "EUR", "", "ACME/Main St 1"));
                List<TBCConnectionArgs> events = Send(server, "demo123", folder);

                List<Newtonsoft.Json.Linq.JObject> stored = server.Stored();
                Assert.Equal(new[] { "TreasuryTransferPaymentOrderIo", "TransferWithinBankPaymentOrderIo",
                                     "TransferToOtherBankNationalCurrencyPaymentOrderIo", "TransferToOtherBankForeignCurrencyPaymentOrderIo",
                                     "TransferToOtherBankForeignCurrencyPaymentOrderIo" },
                             stored.Select(o => (string)o["kind"]));
                Assert.Equal(new[] { "ACME", "ACME" }, stored.Skip(3).Select(o => (string)o["beneficiaryName"]));
                Assert.Equal(Account, (string)stored[3]["debitAccount"]);
                Assert.Equal("USD", (string)stored[3]["currency"]);
                Assert.Equal("ResultCode:OK", events.Last().ErrorDescription);
            }
        }

        /// <summary>
        /// Each case pairs a valid row with a faulty one: document "D/N1", a missing amount, or a
        /// wrong password. The error dialog must show the given result code, and nothing may be
        /// stored, not even the valid row.
        /// </summary>
        [Theory]
        [InlineData("PaymentForeign", "D/N1", "30.00", "demo123", "2")]
        [InlineData("PaymentForeign", "5", "", "demo123", "2")]
        [InlineData("PaymentGELBulk", "5", "", "demo123", "2")]
        [InlineData("PaymentForeign", "5", "30.00", "wrong", "1")]
        public void RefusedPaymentReachesErrorDialogAndSendsNothing(string command, string document, string amount, string password, string code)
        {
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", command, "",
                    Source.Row("4", Account, "GE00BG0000000000000003", "40.00", "GEL"),
                    Source.Row(document, Account, "GE00BG0000000000000002", amount, "GEL"));
                Communication communication = new Communication();
                List<TBCConnectionArgs> events = null;
                List<string> codes = new List<string>();
                Dialogs.Answer(() => events = Send(server, password, folder, communication: communication), f =>
                {
                    // The errors grid is found by its Name, and its DataSource is the DataTable
                    // that FormError bound to it.
                    DataTable errors = (DataTable)f.Controls.OfType<DataGridView>().First(g => g.Name == "dataGridViewErrors").DataSource;
                    codes.AddRange(errors.Rows.Cast<DataRow>().Select(r => r["ResultCode"].ToString()));
                    f.Close();
                });

                Assert.Contains(code, codes);
                Assert.Equal("ResultCode:Error", events.Last().ErrorDescription);
                Assert.Empty(server.Stored());

                // The same communicator then sends a good file without the earlier error.
                string good = Source.Write("PCB", command, "", Source.Row("6", Account, "GE00BG0000000000000002", "30.00", "GEL"));
                Dialogs.Answer(() => events = Send(server, "demo123", good, communication: communication), f => f.Close());
                Assert.Equal("ResultCode:OK", events.Last().ErrorDescription);
            }
        }

        /// <summary>
        /// The second row names another debit account, yet both orders are expected under Account,
        /// the batch's single debit account. Positions are expected to be 1 and 2.
        /// </summary>
        [Fact]
        public void BulkPaymentIsSentAsOneBatch()
        {
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                string folder = Source.Write("PCB", "PaymentGELBulk", "",
                    Source.Row("1", Account, "GE00TB0000000000000002", "20.00", "GEL"),
                    Source.Row("D/N2", "GE00TB0000000000000009", "GE00BG0000000000000002", "30.00", "GEL"));
                List<TBCConnectionArgs> events = Send(server, "demo123", folder);

                Newtonsoft.Json.Linq.JObject batch = server.Stored().Single();
                Assert.Equal("Batch import", (string)batch["batchName"]);
                Assert.Equal("ACCEPTED", (string)batch["status"]);
                Assert.Equal(new[] { "1", "2" }, batch["orders"].Select(o => (string)o["position"]));
                Assert.Equal(new[] { Account, Account }, batch["orders"].Select(o => (string)o["debitAccount"]));
                Assert.Equal(new[] { "TransferWithinBankPaymentOrderIo", "TransferToOtherBankNationalCurrencyPaymentOrderIo" },
                             batch["orders"].Select(o => (string)o["kind"]));
                Assert.Equal("ResultCode:OK", events.Last().ErrorDescription);
            }
        }

        /// <summary>
        /// Balance is not handled, so exactly one event is expected, with RetCode 1 and a
        /// description that ends in the command name.
        /// </summary>
        [Fact]
        public void UnknownCommandIsReported()
        {
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            {
                List<TBCConnectionArgs> events = Send(server, "demo123", Source.Write("PCB", "Balance", Account));

                Assert.Equal(1, events.Single().RetCode);
                Assert.EndsWith("Balance", events.Single().ErrorDescription);
            }
        }

        /// <summary>
        /// A mismatched second entry must be refused without sending anything. After a matching
        /// change, the stub keeps the new password for this server's lifetime, so the old one fails
        /// with RetCode 1 and the new one downloads normally.
        /// </summary>
        [Fact]
        public void ChangePasswordNeedsTwoEqualEntriesThenTheNewOneWorks()
        {
            using (StubServer server = new StubServer("bank_soap_stub.py"))
            using (FormChangePassword form = new FormChangePassword("demo", "demo123", "1111", server.Url))
            {
                form.Show();
                Button ok = (Button)form.Controls["buttonOK"];
                form.Controls["textBoxNewPassword"].Text = "secret9";
                form.Controls["textBoxRepeatPassword"].Text = "secret8";
                ok.PerformClick();
                Assert.Contains("Passwords do not match", form.Controls["labelResult"].Text);

                form.Controls["textBoxRepeatPassword"].Text = "secret9";
                ok.PerformClick();
                Assert.Contains("Password changed", form.Controls["labelResult"].Text);

                Settings("700", "True");
                string folder = Source.Write("PCB", "Statement", Account);
                Assert.Equal(1, Send(server, "demo123", folder).Last().RetCode);
                Assert.Equal("ResultCode:OK", Send(server, "secret9", folder).Last().ErrorDescription);
            }
        }
    }
}
