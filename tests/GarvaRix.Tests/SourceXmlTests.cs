/*
 * Loading DorvotroBank.xml with JalriZo.GetSourceXML, as FormCommunication does, and the sample
 * writers WriteSourceXML and WriteResultXML.
 */
using System;
using System.Data;
using System.IO;
using JalriZo;
using Xunit;

namespace GarvaRix.Tests
{
    public class SourceXmlTests
    {
        /// <summary>
        /// Reads DorvotroBank.xml from the folder into a new DataSet and returns ReadData's code;
        /// the reader comes back so callers can check Errordescription after a failure.
        /// </summary>
        private static int Read(string folder, out GetSourceXML reader, out DataSet dataSet)
        {
            reader = new GetSourceXML();
            dataSet = new DataSet();
            return reader.ReadData(Path.Combine(folder, "DorvotroBank.xml"), ref dataSet);
        }

        /// <summary>
        /// Both Accelerated variants share their base command's code, and the bank is written as
        /// "pcb" in lowercase, so a lowercase bank name is accepted.
        /// </summary>
        [Theory]
        [InlineData("Statement", 1)]
        [InlineData("GetCurrencyRate", 2)]
        [InlineData("PaymentGEL", 3)]
        [InlineData("PaymentGELAccelerated", 3)]
        [InlineData("PaymentGELBulk", 4)]
        [InlineData("PaymentGELBulkAccelerated", 4)]
        [InlineData("PaymentForeign", 5)]
        public void EachCommandHasItsCode(string command, int code)
        {
            string folder = Source.Write("pcb", command, "GE00TB0000000000000001",
                Source.Row("1", "GE00TB0000000000000001", "GE00BG0000000000000002", "1.00", "GEL"));

            Assert.Equal(code, Read(folder, out _, out DataSet dataSet));
            // Tables[1] is DataTable because Source.Write adds CommandTable first; the beneficiary
            // account sits at column 8 of Source.Row.
            Assert.Equal("GE00BG0000000000000002", dataSet.Tables[1].Rows[0]["BeneficiaryAccountNumber"]);
        }

        /// <summary>
        /// The lowercase command "statement" is rejected and appears upper-cased in the message,
        /// unlike the lowercase bank in the test above.
        /// </summary>
        [Theory]
        [InlineData("PCB", "statement", "Unrecognize command [STATEMENT]", null)]
        [InlineData("TBC", "Statement", "is not for PCB Bank", null)]
        [InlineData(null, "", "not found", null)]
        [InlineData("", "", "Error in read", "<NewDataSet><CommandTable>")]
        [InlineData("", "", "has no Bank and Command", "<NewDataSet><CommandTable><Command>Statement</Command></CommandTable></NewDataSet>")]
        public void FailuresGiveZeroAndTheirText(string bank, string command, string text, string content)
        {
            // A null bank yields an empty folder with no file at all ("not found"); otherwise a
            // file is written and may then be overwritten by content, which is either unterminated
            // XML ("Error in read") or a command row without a Bank element.
            string folder = bank == null ? StubServer.TempFolder() : Source.Write(bank, command, "");
            if (content != null) File.WriteAllText(Path.Combine(folder, "DorvotroBank.xml"), content);

            Assert.Equal(0, Read(folder, out GetSourceXML reader, out _));
            Assert.Contains(text, reader.Errordescription);
        }

        [Fact]
        public void SecondReadIntoTheSameDataSetAfterNestedTables()
        {
            // The Sub element under CommandTable makes ReadXml infer an extra nested table, so the
            // first read leaves more tables in the DataSet than a plain file does.
            string folder = StubServer.TempFolder();
            File.WriteAllText(Path.Combine(folder, "DorvotroBank.xml"),
                "<NewDataSet><CommandTable><Bank>PCB</Bank><Command>Statement</Command><Sub><X>1</X></Sub></CommandTable></NewDataSet>");
            GetSourceXML reader = new GetSourceXML();
            DataSet dataSet = new DataSet();
            Assert.Equal(1, reader.ReadData(Path.Combine(folder, "DorvotroBank.xml"), ref dataSet));

            string plain = Source.Write("PCB", "PaymentGEL", "", Source.Row("1", "GE00TB0000000000000001", "GE00BG0000000000000002", "1.00", "GEL"));
            // The second read reuses the same reader and DataSet by ref and must still give the
            // PaymentGEL code despite the tables left over from the first read.
            Assert.Equal(3, reader.ReadData(Path.Combine(plain, "DorvotroBank.xml"), ref dataSet));
        }

        [Fact]
        public void SampleWritersProduceFilesThatReadBack()
        {
            string saved = Environment.CurrentDirectory;
            // Both sample writers and the result read below use bare file names, so the current
            // directory is switched to a fresh folder and restored in finally, keeping later tests
            // unaffected.
            Environment.CurrentDirectory = StubServer.TempFolder();
            try
            {
                Assert.True(new WriteSourceXML().Export());
                // The sample names bank TBC, so ReadData loads it and then refuses it.
                Assert.Equal(0, Read(".", out GetSourceXML reader, out DataSet source));
                Assert.Contains("is not for PCB Bank", reader.Errordescription);
                Assert.Equal("PaymentGEL", source.Tables["CommandTable"].Rows[0]["Command"]);
                Assert.Equal(2, source.Tables["DataTable"].Rows.Count);
                Assert.Equal("GEL", source.Tables["DataTable"].Rows[0]["Currency"]);
                Assert.Equal("T/C100321456", source.Tables["DataTable"].Rows[1]["TreasuryCode"]);

                WriteResultXML writer = new WriteResultXML();
                DataTable[] tables = { new DataTable("Record"), new DataTable("Balance"), new DataTable("Rate") };
                Assert.True(writer.Export(tables[0], tables[1], tables[2]));
                // After a second export into the same file, Record still has exactly one row, so
                // the repeated call does not add to what the first one wrote.
                Assert.True(writer.Export(tables[0], tables[1], tables[2]));
                DataSet result = new DataSet();
                result.ReadXml("DorvotroBankResult.xml");
                // The result file's table order differs from the order of Export's arguments, and
                // this checks that order as read back.
                Assert.Equal(new[] { "Balance", "Record", "Rate" }, new[] { result.Tables[0].TableName, result.Tables[1].TableName, result.Tables[2].TableName });
                Assert.Equal(1, result.Tables["Record"].Rows.Count);
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }
    }
}
