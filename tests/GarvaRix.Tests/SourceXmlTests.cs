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
        private static int Read(string folder, out GetSourceXML reader, out DataSet dataSet)
        {
            reader = new GetSourceXML();
            dataSet = new DataSet();
            return reader.ReadData(Path.Combine(folder, "DorvotroBank.xml"), ref dataSet);
        }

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
            Assert.Equal("GE00BG0000000000000002", dataSet.Tables[1].Rows[0]["BeneficiaryAccountNumber"]);
        }

        [Theory]
        [InlineData("PCB", "statement", "Unrecognize command [STATEMENT]")]
        [InlineData("TBC", "Statement", "is not for PCB Bank")]
        [InlineData(null, "", "not found")]
        [InlineData("", "", "Error in read")]
        public void FailuresGiveZeroAndTheirText(string bank, string command, string text)
        {
            string folder = bank == null ? StubServer.TempFolder() : Source.Write(bank, command, "");
            if (bank == "") File.WriteAllText(Path.Combine(folder, "DorvotroBank.xml"), "<NewDataSet><CommandTable>");

            Assert.Equal(0, Read(folder, out GetSourceXML reader, out _));
            Assert.Contains(text, reader.Errordescription);
        }

        [Fact]
        public void SampleWritersProduceFilesThatReadBack()
        {
            string saved = Environment.CurrentDirectory;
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

                Assert.True(new WriteResultXML().Export(new DataTable("Record"), new DataTable("Balance"), new DataTable("Rate")));
                DataSet result = new DataSet();
                result.ReadXml("DorvotroBankResult.xml");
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
