/*
 * Builds a sample result file from statement, balance and currency-rate tables. Export first calls
 * CreateDTForExportStatement, which gives each caller table its columns or clears its rows. It
 * then calls AddExample to fill one example row in each table, attaches all three tables to one
 * DataSet and writes them with an inline schema. That order matters, because AddExample writes by
 * column name and through row index 0. The caller owns the tables, but once Export runs they
 * belong to this instance's DataSet.
 */
namespace GarvaRix
{
    public class WriteResultXML
    {
        /// <summary>
        /// Collects the three caller tables for writing; a DataTable can belong to only one
        /// DataSet, so the caller must not pass tables that are already attached elsewhere.
        /// </summary>
        private System.Data.DataSet DataSetForExport = new System.Data.DataSet();
        /// <summary>
        /// This is a relative name, so the file lands in the process's current working directory,
        /// and each export replaces it.
        /// </summary>
        private string FilePathAndName = "DorvotroBankResult.xml";

        /// <summary>
        /// Returns true whenever it completes; failures in the table operations or the file write
        /// come out as exceptions, not as false.
        /// </summary>
        public bool Export(
            System.Data.DataTable DataTableForStatement,
            System.Data.DataTable DataTableForAccountBalance,
            System.Data.DataTable DataTableForCurrencyRate)
        {
            CreateDTForExportStatement(DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);
            AddExample(DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);

            // The DataSet keeps its tables in the order they are added: balance first, then
            // statement, then currency rates. Tables from an earlier export are let go first.
            DataSetForExport.Tables.Clear();
            DataSetForExport.Tables.Add(DataTableForAccountBalance);
            DataSetForExport.Tables.Add(DataTableForStatement);
            DataSetForExport.Tables.Add(DataTableForCurrencyRate);

            // WriteSchema puts an XSD that describes all three tables ahead of the data, so a
            // reader can rebuild the columns when it loads the file.
            DataSetForExport.WriteXml(FilePathAndName, System.Data.XmlWriteMode.WriteSchema);

            return true;
        }

        /// <summary>
        /// Prepares each table on its own terms: an empty table gets its fixed column set, and a
        /// table that already has columns keeps them and only has its rows removed. Existing
        /// columns are not checked, so a reused table must already carry every name that AddExample
        /// writes to.
        /// </summary>
        public void CreateDTForExportStatement(
            System.Data.DataTable DataTableForStatement,
            System.Data.DataTable DataTableForAccountBalance,
            System.Data.DataTable DataTableForCurrencyRate)
        {
            // All fifteen statement columns are typed string, so the amounts, rates and dates
            // stored here later are kept as text.
            if (DataTableForStatement.Columns.Count == 0)
            {
                DataTableForStatement.Columns.Add("Date", typeof(string));
                DataTableForStatement.Columns.Add("Doc", typeof(string));
                DataTableForStatement.Columns.Add("DebitAmount", typeof(string));
                DataTableForStatement.Columns.Add("CreditAmount", typeof(string));
                DataTableForStatement.Columns.Add("Sender", typeof(string));
                DataTableForStatement.Columns.Add("SenderCode", typeof(string));
                DataTableForStatement.Columns.Add("SenderBankeCode", typeof(string));
                DataTableForStatement.Columns.Add("Receiver", typeof(string));
                DataTableForStatement.Columns.Add("ReceiverCode", typeof(string));
                DataTableForStatement.Columns.Add("ReceiverBankeCode", typeof(string));
                DataTableForStatement.Columns.Add("CorAccount", typeof(string));
                DataTableForStatement.Columns.Add("Comment", typeof(string));
                DataTableForStatement.Columns.Add("DebitAmountEqv", typeof(string));
                DataTableForStatement.Columns.Add("CreditAmountEqv", typeof(string));
                DataTableForStatement.Columns.Add("Rate", typeof(string));
            }
            else
                DataTableForStatement.Clear();

            // The balance table needs only a date and a balance, both held as strings.
            if (DataTableForAccountBalance.Columns.Count == 0)
            {
                DataTableForAccountBalance.Columns.Add("Date", typeof(string));
                DataTableForAccountBalance.Columns.Add("Balance", typeof(string));

            }
            else
                DataTableForAccountBalance.Clear();

            // The currency-rate table holds one rate per date and currency code, all as strings.
            if (DataTableForCurrencyRate.Columns.Count == 0)
            {
                DataTableForCurrencyRate.Columns.Add("Date", typeof(string));
                DataTableForCurrencyRate.Columns.Add("Currency", typeof(string));
                DataTableForCurrencyRate.Columns.Add("Rate", typeof(string));
            }
            else
                DataTableForCurrencyRate.Clear();
        }

        /// <summary>
        /// Appends one row to each table and fills it through index 0, so each table must reach
        /// this method with no rows left. Numbers and dates go into string columns and are turned
        /// into text when assigned; the balance 123.45, for example, is stored as a string, not as
        /// a double.
        /// </summary>
        public void AddExample(
            System.Data.DataTable DataTableForStatement,
            System.Data.DataTable DataTableForAccountBalance,
            System.Data.DataTable DataTableForCurrencyRate)
        {
            DataTableForStatement.Rows.Add();
            // DateTime.Parse reads the ISO text, and the string column then turns the parsed value
            // back into text, so the stored date follows that conversion and not the literal shown
            // here.
            DataTableForStatement.Rows[0]["Date"] = System.DateTime.Parse("2013-03-07");
            DataTableForStatement.Rows[0]["Doc"] = "163549";
            // The example is a debit of 0.5 with zero credit; the equivalent columns repeat the
            // same amounts and Rate is zero.
            DataTableForStatement.Rows[0]["DebitAmount"] = 0.5;
            DataTableForStatement.Rows[0]["CreditAmount"] = 0d;
            DataTableForStatement.Rows[0]["Rate"] = 0d;
            DataTableForStatement.Rows[0]["DebitAmountEqv"] = 0.5;
            DataTableForStatement.Rows[0]["CreditAmountEqv"] = 0d;
            DataTableForStatement.Rows[0]["Sender"] = "ცენტრალური";
            DataTableForStatement.Rows[0]["SenderCode"] = "000000003";
            DataTableForStatement.Rows[0]["SenderBankeCode"] = "BAGAGE22";
            DataTableForStatement.Rows[0]["Receiver"] = "BoG TMS Agent";
            DataTableForStatement.Rows[0]["ReceiverCode"] = "00000000004";
            DataTableForStatement.Rows[0]["ReceiverBankeCode"] = "MIBGGE22";
            DataTableForStatement.Rows[0]["CorAccount"] = "00000000000000000005";
            DataTableForStatement.Rows[0]["Comment"] = "თანხის დაბრუნება";

            DataTableForAccountBalance.Rows.Add();
            DataTableForAccountBalance.Rows[0]["Date"] = System.DateTime.Parse("2013-03-07");
            // The balance row uses the same date as the statement row.
            DataTableForAccountBalance.Rows[0]["Balance"] = 123.45;

            DataTableForCurrencyRate.Rows.Add();
            // The rate row has its own date, separate from the statement and balance rows.
            DataTableForCurrencyRate.Rows[0]["Date"] = System.DateTime.Parse("2015-02-20");
            DataTableForCurrencyRate.Rows[0]["Currency"] = "USD";
            DataTableForCurrencyRate.Rows[0]["Rate"] = 2.05;

        }
    }
}
