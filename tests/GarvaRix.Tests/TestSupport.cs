/*
 * Test helpers: a stand-in server from stubs/ started on a free port of 127.0.0.1 over a fresh copy
 * of stubs/bank_data, a DorvotroBank.xml written into a temporary folder, and a timer that answers
 * the modal dialogs that the program's code opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarvaRix.Tests
{
    /// <summary>
    /// Each instance owns one python3 process and its own data folder; dispose it so the process is
    /// killed before the next test starts another one.
    /// </summary>
    public sealed class StubServer : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// A fresh copy of bank_data per server keeps stored.log and any data changes from leaking
        /// between tests.
        /// </summary>
        public readonly string DataFolder = TempFolder();
        public readonly string Url;

        public StubServer(string script)
        {
            string stubs = Path.Combine(RepoRoot(), "stubs");
            foreach (string file in Directory.GetFiles(Path.Combine(stubs, "bank_data")))
                File.Copy(file, Path.Combine(DataFolder, Path.GetFileName(file)));
            // Port 0 lets the script pick a free port, and python's -u flag leaves stdout
            // unbuffered so the first line can be read as soon as it is printed.
            process = Process.Start(new ProcessStartInfo("python3", "-u \"" + Path.Combine(stubs, script) + "\" --port 0 --data \"" + DataFolder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            Url = "http://" + process.StandardOutput.ReadLine().Split(' ').Last() + "/";
            // Drains the rest of stdout in the background so the pipe buffer cannot fill and stall
            // the script.
            process.StandardOutput.ReadToEndAsync();
        }

        public List<JObject> Stored()
        {
            string log = Path.Combine(DataFolder, "stored.log");
            // Each line of stored.log is parsed as one JSON object.
            return File.Exists(log) ? File.ReadAllLines(log).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        public void Dispose()
        {
            process.Kill();
            // Waits for the exit so the process is gone before the next server starts.
            process.WaitForExit();
        }

        public static string RepoRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test binaries' folder to the first ancestor holding a stubs folder;
            // trimming the separator makes GetDirectoryName return the parent and not the same
            // folder.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            return dir;
        }

        public static string TempFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call creates a new,
            // distinct folder; these folders are not deleted here.
            string dir = Path.Combine(Path.GetTempPath(), "garvarix-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public static class Source
    {
        /// <summary>
        /// This order must match the positions Row fills: index 7 is BeneficiaryAccountNumber, 10
        /// Amount, 11 Currency and 15 TreasuryCode.
        /// </summary>
        public static readonly string[] PaymentColumns = { "DocumentNumber", "PayerInn", "PayerAccountNumber", "BeneficiaryInn",
            "BeneficiaryName", "BeneficiaryBankCode", "BeneficiaryBankName", "BeneficiaryAccountNumber", "IntermediaryBankCode",
            "IntermediaryBankName", "Amount", "Currency", "Charges", "Nomination", "AdditionalInformation", "TreasuryCode",
            "TaxpayerCode", "TaxpayerName" };

        /// <summary>A payment row; the other columns get plain text.</summary>
        public static string[] Row(string document, string payer, string beneficiary, string amount, string currency,
                                   string treasuryCode = "", string beneficiaryName = "Beta LLC")
        {
            return new[] { document, "000000001", payer, "000000002", beneficiaryName, "BAGAGE22", "Bank", beneficiary,
                           "", "", amount, currency, "SHA", "Payment " + document, "", treasuryCode, "", "" };
        }

        /// <summary>Writes DorvotroBank.xml into a new folder and returns that folder.</summary>
        public static string Write(string bank, string command, string statementAccount, params string[][] rows)
        {
            // The DataSet name becomes the root element, matching the NewDataSet root of the
            // hand-written files in the tests.
            DataSet dataSet = new DataSet("NewDataSet");
            DataTable commandTable = dataSet.Tables.Add("CommandTable");
            foreach (string column in new[] { "Version", "Bank", "Command", "StatementAccount", "StatementCurrency" })
                commandTable.Columns.Add(column);
            // Version and StatementCurrency are fixed; only the bank, command and statement
            // account vary per test.
            commandTable.Rows.Add("0", bank, command, statementAccount, "GEL");
            DataTable dataTable = dataSet.Tables.Add("DataTable");
            foreach (string column in PaymentColumns)
                dataTable.Columns.Add(column);
            foreach (string[] row in rows)
                dataTable.Rows.Add(row);
            string folder = StubServer.TempFolder();
            // Writing the schema keeps the columns declared even when no rows are passed, as in
            // the failure cases.
            dataSet.WriteXml(Path.Combine(folder, "DorvotroBank.xml"), XmlWriteMode.WriteSchema);
            return folder;
        }
    }

    public static class Dialogs
    {
        /// <summary>
        /// Runs the action; every modal form it opens is handed to answer, which must close it.
        /// Returns the forms that were shown.
        /// </summary>
        public static List<Form> Answer(Action action, Action<Form> answer)
        {
            List<Form> shown = new List<Form>();
            // A Windows Forms timer ticks through the message loop, and a modal dialog runs its
            // own loop, so ticks keep firing while action is blocked inside ShowDialog.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList copies the matches first because answering a form can close it and
                    // change OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !shown.Contains(f)).ToList())
                    {
                        // The form is recorded before it is answered, so one that stays open past
                        // the next tick is not handed to answer again.
                        shown.Add(form);
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }
    }
}
