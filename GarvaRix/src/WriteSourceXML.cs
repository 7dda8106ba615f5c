/*
 * Builds a sample payment-order file from scratch. Export defines a command table with one header
 * row (version, bank, command, statement account and currency) and a data table of payment orders
 * holding two example rows. It then writes both tables to one file with an inline schema. The
 * DataSet and both tables are fields created with the instance. Export must run only once per
 * instance, because DataTable rejects a second column with the same name.
 */
namespace GarvaRix
{
    public class WriteSourceXML
    {
        private System.Data.DataSet DataSetForExport = new System.Data.DataSet();
        /// <summary>
        /// DataSet.WriteXml uses table names as element names, so renaming these tables changes the
        /// written file format.
        /// </summary>
        private System.Data.DataTable CommandDT = new System.Data.DataTable("CommandTable");
        private System.Data.DataTable DataDT = new System.Data.DataTable("DataTable");
        private string FilePathAndName = "DorvotroBank.xml"; //Dorvotro to Bank

        public bool Export()
        {
            // Version is typed int, unlike the other command columns, so the schema records it as
            // a number.
            CommandDT.Columns.Add("Version", typeof(int));
            CommandDT.Columns.Add("Bank", typeof(string));
            CommandDT.Columns.Add("Command", typeof(string));
            CommandDT.Columns.Add("StatementAccount", typeof(string));
            CommandDT.Columns.Add("StatementCurrency", typeof(string));
            // Rows.Add maps values to columns by position, so the value order must follow the
            // order in which the columns were added above.
            CommandDT.Rows.Add(0, "TBC", "PaymentGEL", "GE00BG0000000000000001", "GEL");

            // Date and Amount keep real DateTime and double types here, so the schema carries them
            // typed, unlike the all-string result tables.
            DataDT.Columns.Add("Date", typeof(System.DateTime));
            DataDT.Columns.Add("DocumentNumber", typeof(string));
            DataDT.Columns.Add("PayerInn", typeof(string));
            DataDT.Columns.Add("PayerName", typeof(string));
            DataDT.Columns.Add("PayerBankCode", typeof(string));
            DataDT.Columns.Add("PayerBankName", typeof(string));
            DataDT.Columns.Add("PayerAccountNumber", typeof(string));
            DataDT.Columns.Add("BeneficiaryInn", typeof(string));
            DataDT.Columns.Add("BeneficiaryName", typeof(string));
            DataDT.Columns.Add("BeneficiaryBankCode", typeof(string));
            DataDT.Columns.Add("BeneficiaryBankName", typeof(string));
            DataDT.Columns.Add("BeneficiaryAccountNumber", typeof(string));
            DataDT.Columns.Add("IntermediaryBankCode", typeof(string));
            DataDT.Columns.Add("IntermediaryBankName", typeof(string));
            DataDT.Columns.Add("Amount", typeof(double));
            DataDT.Columns.Add("Currency", typeof(string));
            DataDT.Columns.Add("Charges", typeof(string));
            DataDT.Columns.Add("ComissionAccountNumber", typeof(string));
            DataDT.Columns.Add("Nomination", typeof(string));
            DataDT.Columns.Add("AdditionalInformation", typeof(string));
            DataDT.Columns.Add("TreasuryCode", typeof(string));
            DataDT.Columns.Add("TaxpayerCode", typeof(string));
            DataDT.Columns.Add("TaxpayerName", typeof(string));
            // Both rows take the current time, so the dates in the file change on every run. The
            // first row leaves the payer and beneficiary names and codes as empty strings.
            DataDT.Rows.Add(System.DateTime.Now,"D/N123","","","","","GE00TB0000000000000003","","","","", "GE00TB0000000000000004", "IBC555", "Iner Bank ", 1.11, "GEL", "", "GE00BG0000000000000002", "კომენტარი", "დამატეითი ინფორმაცია", "T/C100321456", "000000001", "Tax payer name");
            DataDT.Rows.Add(System.DateTime.Now, "D/N123", "000000001", "კომპანია ალფა", "BAGAGE22", "საქართველოს ბანკი", "GE00BG0000000000000001", "000000002", "კომპანია ბეტა", "BAGAGE22", "საქართველოს ბანკი", "GE00BG0000000000000002", "IBC555", "Iner Bank ", 2.22, "GEL", "", "GE00BG0000000000000002", "კომენტარი 2", "დამატეითი ინფორმაცია2", "T/C100321456", "000000001", "Tax payer name");

            // The command table is added first, so its element comes ahead of the payment rows in
            // the file.
            DataSetForExport.Tables.Add(CommandDT);
            DataSetForExport.Tables.Add(DataDT);
            
            // Writes the schema and data to a relative path, replacing any earlier file in the
            // working directory.
            DataSetForExport.WriteXml(FilePathAndName, System.Data.XmlWriteMode.WriteSchema);

            return true;
        }
    }
}
