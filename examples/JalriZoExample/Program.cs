/*
 * Example of the JalriZo library: reads a DorvotroBank.xml, round-trips a model through
 * Serializer, logs in over JSON and sends a transfer and a statement request over XML.
 * Usage: mono JalriZoExample.exe <base url, e.g. http://127.0.0.1:8086/> <user> <password> <folder with DorvotroBank.xml>
 */
using System;
using System.Data;
using JalriZo;
using JalriZo.Helper;
using JalriZo.Models;

namespace JalriZoExample
{
    public static class Program
    {
        /// <summary>
        /// Reads args[0] to args[3], so fewer than four arguments throw IndexOutOfRangeException.
        /// </summary>
        public static void Main(string[] args)
        {
            DataSet DataSetForImport = new DataSet();
            GetSourceXML MyGetSourceXML = new GetSourceXML();
            // ReadData fills the DataSet passed by ref and returns an int status.
            int Ret = MyGetSourceXML.ReadData(args[3] + "/DorvotroBank.xml", ref DataSetForImport);
            // Treats 0 as failure and prints Errordescription. Any other value prints the Command
            // of the first row of the first table, which throws if that table is empty.
            Console.WriteLine("ReadData: " + Ret + " " + (Ret == 0 ? MyGetSourceXML.Errordescription : DataSetForImport.Tables[0].Rows[0]["Command"]));

            // Guid format "N" gives 32 hex digits without hyphens.
            TransferModel transfer = new TransferModel { TRNUID = Guid.NewGuid().ToString("N"), PMTRQ = new PMTRQ {
                PMTTYPE = "TRANSFER", DOC_NUM = "1", SENDER_ACC = "GE00TB0000000000000001", RECEIVER_ACC = "GE00BG0000000000000002",
                RECEIVER_ACC_NAME = "Beta LLC", AMOUNT = 12.5m, CCY = "GEL", DESCRIP = "Example transfer" } };
            // The same transfer object is serialized here for display and sent again later as the
            // XML body.
            string xml = Serializer.Serialize(transfer);
            Console.WriteLine("Serializer: " + xml);
            // Reads the amount back from the XML, so the output shows whether AMOUNT survives the
            // round trip.
            Console.WriteLine("Deserialized amount: " + Serializer.Deserialize<TransferModel>(xml).PMTRQ.AMOUNT);

            // BASE_URL is static, so it must be set before the first request. The calls below pass
            // only paths such as "Login/Token".
            Service.BASE_URL = args[0];
            // The login goes out as JSON. null fills the token slot, which the later calls use for
            // the access token.
            ResponseModel<TokenModel> login = Service.SendRequest<ResponseModel<TokenModel>>("Login/Token",
                new LoginModel { UserName = args[1], Password = args[2] }, null, RequestTypeEnum.POST);
            Console.WriteLine("Login: " + login.Status + " " + login.Message);
            // Stops on anything but Success, so login.Data is read only after a successful login.
            if (login.Status != ResponseStatusEnum.Success) return;
            string token = login.Data.AccessToken;

            // The first type argument is the request body serialized to XML, and the second is the
            // type the reply is read into.
            ResponseModel sent = Service.SendRequesXML<TransferModel, ResponseModel>("Transfer", transfer, token, RequestTypeEnum.POST);
            Console.WriteLine("Transfer: " + sent.Status + " " + sent.Message);

            // Asks for the statement from one month before today up to today.
            StatementModel statement = Service.SendRequesXML<StatementRequestModel, StatementModel>("Statement",
                new StatementRequestModel { AccountNumber = "GE00TB0000000000000001", StartDate = DateTime.Today.AddMonths(-1), EndDate = DateTime.Today },
                token, RequestTypeEnum.POST);
            Console.WriteLine("Statement " + statement.PMT.ACCOUNT_INFO_0.START_DATE + ".." + statement.PMT.ACCOUNT_INFO_0.END_DATE + ": " + statement.PMT.PMTINFO.Count + " rows");
            foreach (PMTINFO1 row in statement.PMT.PMTINFO)
                Console.WriteLine("  " + row.DOC_DATE.ToString("yyyy-MM-dd") + " " + row.DOC_NUM + " " + row.AMOUNT + " " + row.CCY + " " + row.DESCRIP);
        }
    }
}
