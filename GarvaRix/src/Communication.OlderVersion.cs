/*
 * Turns a command held in a DataSet into calls on two web-service proxies: payment orders built
 * from the rows of table 1 are submitted, or an account statement is downloaded and written to an
 * XML file. SendAndReceive reads the command from table 0, row 0, and puts the credentials and URL
 * on the matching proxy before any request goes out. The payment paths record each outcome as a
 * row in the shared ErrorDT through FillErrorDT, then scan it: one non-empty ResultCode opens the
 * FormError dialog and reports "ResultCode:Error", otherwise "ResultCode:OK" is reported. Results
 * reach the caller only through TBCConnectionEvent, with code 1 for command, service or file
 * failures. NullsToEmptyString clears null string properties on each order before it is sent.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Reflection;

using System.Net;
using System.Web;
using System.Web.Services;

using System.Windows.Forms;
using Microsoft.VisualBasic;


namespace GarvaRix
{
    public class Communication
    {
        /// <summary>
        /// Both proxies live as long as this instance and are reused on each call; SetPaymentHeader
        /// or SetMovementHeader replaces their header and URL before every request.
        /// </summary>
        PaymentService myPayment = new PaymentService();
        MovementService myMovementService = new MovementService();

        /// <summary>
        /// Shared outcome log written by FillErrorDT: one row per single order, or one per bulk
        /// batch. Payment and PaymentGELBulk scan it after sending to choose between the error
        /// dialog and OK. Its columns are created on the first FillErrorDT call.
        /// </summary>
        DataTable ErrorDT = new DataTable();

        /// <summary>
        /// Request from the latest SendAndReceive call. Table 0, row 0 carries Command and, for
        /// statements, StatementAccount and StatementCurrency; table 1 carries one payment per row.
        /// </summary>
        private DataSet DataSetForImport;

        public event TBCConnectionEventHandler TBCConnectionEvent;
        /// <summary>
        /// Invokes the delegate directly, so with no subscriber it would throw
        /// NullReferenceException; every caller in this class checks TBCConnectionEvent != null
        /// first.
        /// </summary>
        protected virtual void OnTBCConnection(TBCConnectionArgs e)
        {
            TBCConnectionEvent(this, e);
        }

        /// <summary>
        /// Preconditions: Tables[0] has at least one row with a Command column, and payment
        /// commands also need Tables[1]. The dates, ResultFilePath and the three DataTables are
        /// used only by "Statement". "PaymentForeign" and "PaymentGEL" share one path, because
        /// Payment chooses the order type per row and not per command.
        /// </summary>
        public void SendAndReceive(string User, string Password, string DGPass, string UrlStr, DataSet DataSetForImport_,
                                   DateTime DateFrom, DateTime DateTo, string ResultFilePath, DataTable DataTableForStatement, 
                                   DataTable DataTableForAccountBalance, DataTable DataTableForCurrencyRate)
        {
            DataSetForImport = DataSetForImport_;
            switch (DataSetForImport.Tables[0].Rows[0]["Command"].ToString())
            {
                case "PaymentForeign":
                    
                    // The header must be set before Payment runs, because every order it sends
                    // goes through myPayment and uses whatever credentials and URL the proxy
                    // holds.
                    SetPaymentHeader(User, Password, DGPass, UrlStr);
                    Payment(DataSetForImport.Tables[1]);
                    break;
                case "PaymentGEL":
                    SetPaymentHeader(User, Password, DGPass, UrlStr);
                    Payment(DataSetForImport.Tables[1]);
                    break;
                case "PaymentGELBulk":
                    SetPaymentHeader(User, Password, DGPass, UrlStr);
                    // Bulk mode sends orders in at most two batch calls instead of one call per
                    // row.
                    PaymentGELBulk(DataSetForImport.Tables[1]);
                    break;
                case "Statement":
                    SetMovementHeader(User, Password, DGPass, UrlStr);
                    // Account and currency come from the request's first table, while the date
                    // range and output targets come from the method's own parameters.
                    GetStatement(DataSetForImport.Tables[0].Rows[0]["StatementAccount"].ToString(), 
                                 DataSetForImport.Tables[0].Rows[0]["StatementCurrency"].ToString(), DateFrom, 
                                 DateTo, ResultFilePath, DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);
                    break;
                // Recognised, but no request is made and no event is raised, so a subscriber
                // waiting for a result gets nothing back.
                case "GetCurrencyRate":
                    break;
                default:
                    // An unknown command is reported with code 1, and the message ends with the
                    // command text that was received.
                    if (TBCConnectionEvent != null)
                    {
                        TBCConnectionArgs e = new TBCConnectionArgs(1, "გაურკვეველი ბრძანება. \nError in command.\n" + DataSetForImport.Tables[0].Rows[0]["Command"].ToString());
                        this.OnTBCConnection(e);
                    }
                    break;
            }
        }
        /// <summary>
        /// A new Security and UsernameToken are built on each call, so no credential from an
        /// earlier call stays on the proxy. DGPass is carried in the token's Nonce field.
        /// </summary>
        private void SetPaymentHeader(string User, string Password, string DGPass, string UrlStr)
        {
            myPayment.secHeader = new PaymentService.Security();
            myPayment.secHeader.UsernameToken = new PaymentService.UsernameToken();
            myPayment.secHeader.UsernameToken.Username = User;
            myPayment.secHeader.UsernameToken.Password = Password;
            myPayment.secHeader.UsernameToken.Nonce = DGPass;
            myPayment.Url = UrlStr;
        }
        /// <summary>
        /// Same header setup as SetPaymentHeader, applied to the statement proxy.
        /// </summary>
        private void SetMovementHeader(string User, string Password, string DGPass, string UrlStr)
        {
            myMovementService.secHeader = new MovementService.Security();
            myMovementService.secHeader.UsernameToken = new MovementService.UsernameToken();
            myMovementService.secHeader.UsernameToken.Username = User;
            myMovementService.secHeader.UsernameToken.Password = Password;
            myMovementService.secHeader.UsernameToken.Nonce = DGPass;
            myMovementService.Url = UrlStr;
        }

        /// <summary>
        /// Sends each row as its own single-order call, so a bad document number or a service
        /// exception on one row is logged and the loop goes on to the next. An exception outside
        /// those guarded steps, such as decimal.Parse failing on Amount, is not caught in the Do
        /// methods and leaves Payment before the result scan.
        /// </summary>
        private void Payment(DataTable PaymentDataTable)
        {
            Boolean TreasuryTransferPaymentOrderIo, TransferWithinBankPaymentOrderOp, National;


            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                // The flags are reset for every row, so one row's type never carries into the
                // next.
                TreasuryTransferPaymentOrderIo = false;
                TransferWithinBankPaymentOrderOp = false;
                National = false;

                // A non-blank TreasuryCode decides the order type on its own, whatever the
                // currency or account.
                if (PaymentDataTable.Rows[i]["TreasuryCode"].ToString().Trim() != "") TreasuryTransferPaymentOrderIo = true;
                if (PaymentDataTable.Rows[i]["Currency"].ToString().Trim().ToUpper() == "GEL") National = true;
                // Takes characters 5 and 6 of the trimmed beneficiary account. For "GE29TB..."
                // Substring(4, 2) gives "TB", so the row goes within the bank. This runs for every
                // row, treasury rows included, so an account shorter than 6 characters throws
                // ArgumentOutOfRangeException.
                if (PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() == "TB") TransferWithinBankPaymentOrderOp = true;

                if (TreasuryTransferPaymentOrderIo)
                {
                    DoTreasuryTransferPaymentOrderIo(PaymentDataTable, i);
                }
                else if (TransferWithinBankPaymentOrderOp)
                {
                    DoTransferWithinBankPaymentOrderIo(PaymentDataTable, i);
                }
                else
                {
                    // Reached only when the row is neither treasury nor within the bank. A
                    // Currency of "GEL" (any case, trimmed) chooses the national form; any other
                    // value chooses the foreign form.
                    if (National) DoTransferToOtherBankNationalCurrencyPaymentOrderIo(PaymentDataTable, i);
                    else DoTransferToOtherBankForeignCurrencyPaymentOrderIo(PaymentDataTable, i);
                }
            }

            // Success rows are written with an empty ResultCode, so the first row with a non-empty
            // code ("1" or "2") counts as a failure.
            for (int k = 0; k < ErrorDT.Rows.Count; k++)
            {
                if (ErrorDT.Rows[k]["ResultCode"].ToString() != "")
                {
                    // The dialog gets both tables. For single orders, the Index column in ErrorDT
                    // is the row position in PaymentDataTable.
                    FormError fForm = new FormError(ErrorDT, PaymentDataTable);
                    fForm.ShowDialog();
                    fForm.Dispose();
                    if (TBCConnectionEvent != null)
                    {
                        // The code is 0 on both outcomes; only the message text tells
                        // "ResultCode:Error" from "ResultCode:OK". The return keeps the OK event
                        // from also being raised.
                        TBCConnectionArgs e = new TBCConnectionArgs(0, "ResultCode:Error");
                        this.OnTBCConnection(e);
                    }
                    return;
                }
            }
            if (TBCConnectionEvent != null)
            {
                TBCConnectionArgs e = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(e);
            }

        }
        /// <summary>
        /// Builds one treasury order with "GEL" fixed as the currency of both accounts and of the
        /// amount. Exactly one ErrorDT row is written per call: "2" for a bad document number, "1"
        /// for a service exception, or an empty code on success.
        /// </summary>
        private void DoTreasuryTransferPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            // The service method takes an array, so even a single order is wrapped in a
            // one-element array.
            TreasuryTransferPaymentOrderIo[] myTreasuryTransferPaymentOrderIo = new TreasuryTransferPaymentOrderIo[1];

            TreasuryTransferPaymentOrderIo _test_ = new TreasuryTransferPaymentOrderIo();

            try
            {
                // int.Parse accepts only an integer, after trimming: "0012" becomes 12, while
                // "12A" or an empty cell throws and is logged with code "2" and the value that was
                // rejected.
                _test_.documentNumber = int.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
            }
            catch (Exception ex1)
            {
                //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                // Returning here means nothing is sent for this row and no success row is logged.
                return;
            }

            // debit
            _test_.debitAccount = new AccountIdentificationIo();
            _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            _test_.debitAccount.accountCurrencyCode = "GEL";
            // credit
            _test_.creditAccount = new AccountIdentificationIo();
            _test_.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            _test_.creditAccount.accountCurrencyCode = "GEL";
            //amount
            _test_.amount = new MoneyIo();
            // Not guarded: decimal.Parse uses the current culture's separators, so "1,50" and
            // "1.50" can be read differently, and a bad value throws out to the caller.
            _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[index]["Amount"].ToString());
            _test_.amount.currency = "GEL";

            //definition
            _test_.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            _test_.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();
            _test_.treasuryCode = PaymentDataTable.Rows[index]["TreasuryCode"].ToString().Trim();
            _test_.taxpayerCode = PaymentDataTable.Rows[index]["TaxpayerCode"].ToString().Trim();
            _test_.taxpayerName = PaymentDataTable.Rows[index]["TaxpayerName"].ToString().Trim();

            // Runs after all fields are set. DataRow values turned into text are never null, so
            // only properties left unassigned, such as fields this order type has but this method
            // never fills, become "".
            NullsToEmptyString(_test_);

            //array
            myTreasuryTransferPaymentOrderIo[0] = _test_;


            try
            {
                // ServicePointManager.SecurityProtocol is process-wide; this assignment makes TLS
                // 1.2 the only enabled protocol for later connections from the whole application.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                // The returned results are not read; only an exception counts as a failure here.
                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTreasuryTransferPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(index, "1", ex2.Message);
                return;
            }


            // An empty ResultCode is what the scan in Payment treats as success.
            FillErrorDT(index, "", "გაგზავნილია Transfer succeeded");
        }
        /// <summary>
        /// Within-bank order. The account and currency of both sides come from the row, with a
        /// 25-character account split into number and currency.
        /// </summary>
        private void DoTransferWithinBankPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferWithinBankPaymentOrderIo[] myTransferWithinBankPaymentOrderIo = new TransferWithinBankPaymentOrderIo[1];

            TransferWithinBankPaymentOrderIo _test_ = new TransferWithinBankPaymentOrderIo();

            try
            {
                _test_.documentNumber = int.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
            }
            catch (Exception ex1)
            {
                //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                return;
            }

            // debit
            _test_.debitAccount = new AccountIdentificationIo();
            _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            // By default the currency comes from the Currency column; the check below replaces it
            // when the account carries its own currency.
            _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            // A 25-character account is read as a 22-character number followed by a 3-character
            // currency code: characters 0 to 21 become accountNumber and 22 to 24 become
            // accountCurrencyCode. Any other length is sent unchanged.
            if (PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Length == 25)
            {
                _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(0, 22);
                _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            // credit
            _test_.creditAccount = new AccountIdentificationIo();
            _test_.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            _test_.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            // The same 25-character split, applied on its own to the beneficiary account, so the
            // two sides can end up with different currency codes.
            if (PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Length == 25)
            {
                _test_.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Substring(0, 22);
                _test_.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            _test_.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
            // The BeneficiaryInn column is sent as the beneficiary's tax code.
            _test_.beneficiaryTaxCode = PaymentDataTable.Rows[index]["BeneficiaryInn"].ToString().Trim();
            //amount
            _test_.amount = new MoneyIo();
            _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[index]["Amount"].ToString());
            _test_.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();

            //definition
            _test_.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            _test_.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();

            NullsToEmptyString(_test_);

            //array
            myTransferWithinBankPaymentOrderIo[0] = _test_;


            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferWithinBankPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(index, "1", ex2.Message);
                return;
            }


            FillErrorDT(index, "", "გაგზავნილია Transfer succeeded");
        }
        /// <summary>
        /// National-currency order to another bank. Both account currencies are fixed to "GEL",
        /// while the amount currency comes from the Currency column; Payment calls this only when
        /// that column is GEL.
        /// </summary>
        private void DoTransferToOtherBankNationalCurrencyPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferToOtherBankNationalCurrencyPaymentOrderIo[] myTransferToOtherBankNationalCurrencyPaymentOrderIo = new TransferToOtherBankNationalCurrencyPaymentOrderIo[1];

            TransferToOtherBankNationalCurrencyPaymentOrderIo _test_ = new TransferToOtherBankNationalCurrencyPaymentOrderIo();

            try
            {
                _test_.documentNumber = int.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
            }
            catch (Exception ex1)
            {
                //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                return;
            }

            // debit
            _test_.debitAccount = new AccountIdentificationIo();
            _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            _test_.debitAccount.accountCurrencyCode = "GEL";
            // credit
            _test_.creditAccount = new AccountIdentificationIo();
            _test_.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            _test_.creditAccount.accountCurrencyCode = "GEL";
            _test_.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
            _test_.beneficiaryTaxCode = PaymentDataTable.Rows[index]["BeneficiaryInn"].ToString().Trim();
            //amount
            _test_.amount = new MoneyIo();
            _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[index]["Amount"].ToString());
            _test_.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();

            //definition
            _test_.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            _test_.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();

            NullsToEmptyString(_test_);

            //array
            myTransferToOtherBankNationalCurrencyPaymentOrderIo[0] = _test_;


            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferToOtherBankNationalCurrencyPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(index, "1", ex2.Message);
                return;
            }


            FillErrorDT(index, "", "გაგზავნილია Transfer succeeded");
        }
        /// <summary>
        /// Foreign-currency order to another bank. The payer account gets the 25-character split,
        /// but the beneficiary account is always sent as entered, with the Currency column as its
        /// currency.
        /// </summary>
        private void DoTransferToOtherBankForeignCurrencyPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferToOtherBankForeignCurrencyPaymentOrderIo[] myTransferToOtherBankForeignCurrencyPaymentOrderIo = new TransferToOtherBankForeignCurrencyPaymentOrderIo[1];

            TransferToOtherBankForeignCurrencyPaymentOrderIo _test_ = new TransferToOtherBankForeignCurrencyPaymentOrderIo();

            try
            {
                _test_.documentNumber = int.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
            }
            catch (Exception ex1)
            {
                //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                return;
            }

            // debit
            _test_.debitAccount = new AccountIdentificationIo();
            _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            if (PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Length == 25)
            {
                _test_.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(0, 22);
                _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            // credit
            _test_.creditAccount = new AccountIdentificationIo();
            _test_.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            _test_.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            //amount
            _test_.amount = new MoneyIo();
            _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[index]["Amount"].ToString());
            _test_.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();

            //definition
            _test_.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            _test_.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();
            // Only the first '/' splits the field. "ACME Ltd / Main St 5" gives name "ACME Ltd"
            // and address "Main St 5". With no '/', beneficiaryAddress stays unset and
            // NullsToEmptyString turns it into "".
            Int32 i = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().IndexOf('/');
            if (i == -1)
            {
                _test_.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
            }
            else
            {
                _test_.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().Substring(0, i).Trim();
                _test_.beneficiaryAddress = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().Substring(i + 1).Trim();
            }

            // Bank codes and names, for both the beneficiary's bank and any intermediary bank, are
            // copied as entered; blank cells are sent as empty strings.
            _test_.beneficiaryBankCode = PaymentDataTable.Rows[index]["BeneficiaryBankCode"].ToString().Trim();
            _test_.beneficiaryBankName = PaymentDataTable.Rows[index]["BeneficiaryBankName"].ToString().Trim();

            _test_.intermediaryBankCode = PaymentDataTable.Rows[index]["IntermediaryBankCode"].ToString().Trim();
            _test_.intermediaryBankName = PaymentDataTable.Rows[index]["IntermediaryBankName"].ToString().Trim();

            _test_.chargeDetails = PaymentDataTable.Rows[index]["Charges"].ToString().Trim();

            NullsToEmptyString(_test_);

            //array
            myTransferToOtherBankForeignCurrencyPaymentOrderIo[0] = _test_;


            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferToOtherBankForeignCurrencyPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(index, "1", ex2.Message);
                return;
            }

            FillErrorDT(index, "", "გაგზავნილია Transfer succeeded");
        }


        private void PaymentGEL(DataTable PaymentDataTable)
        {
            //PayerAccountNumber CreditAccount
            //BeneficiaryAccountNumber DebitAccount

            TransferToOwnAccountPaymentOrderIo[] myTransferToOwnAccountPaymentOrderIo = new TransferToOwnAccountPaymentOrderIo[PaymentDataTable.Rows.Count];
            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                TransferToOwnAccountPaymentOrderIo _test_ = new TransferToOwnAccountPaymentOrderIo();

                // credit
                _test_.creditAccount = new AccountIdentificationIo();
                _test_.creditAccount.accountNumber = PaymentDataTable.Rows[i]["PayerAccountNumber"].ToString().Trim();
                _test_.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();

                _test_.documentNumber = int.Parse(PaymentDataTable.Rows[i]["DocumentNumber"].ToString().Trim());

                // debit
                _test_.debitAccount = new AccountIdentificationIo();
                _test_.debitAccount.accountNumber = PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim();
                _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();


                //amount
                _test_.amount = new MoneyIo();
                _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[i]["Amount"].ToString());
                _test_.amount.currency = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();

                //definition
                _test_.description = PaymentDataTable.Rows[i]["Nomination"].ToString().Trim();
                _test_.additionalDescription = PaymentDataTable.Rows[i]["AdditionalInformation"].ToString().Trim();

                if (PaymentDataTable.Rows[i]["PayerInn"].ToString().Trim() == "")
                {
                }
                else
                {
                }
                NullsToEmptyString(_test_);

                //array
                myTransferToOwnAccountPaymentOrderIo[i] = _test_;
            }

            PaymentOrderResultIo[] myBaseQueryResult;
            try
            {
                myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferToOwnAccountPaymentOrderIo);
            }
            catch (System.Exception ex)
            {
                if (TBCConnectionEvent != null)
                {
                    TBCConnectionArgs e = new TBCConnectionArgs(1, ex.Message);
                    this.OnTBCConnection(e);
                }
                return;
            }
            if (TBCConnectionEvent != null)
            {
                TBCConnectionArgs e = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(e);
            }

        }

        /// <summary>
        /// Two passes over the rows: the first counts beneficiary accounts with "TB" at positions 5
        /// and 6 against all others, so that each batch array gets its exact size. Each Do method
        /// then repeats the same test to fill its array. If the tests ever differed, the arrays
        /// would overflow or keep null slots. For example, 5 rows with 2 "TB" accounts give batches
        /// of 2 and 3. TreasuryCode and Currency are not checked here.
        /// </summary>
        private void PaymentGELBulk(DataTable PaymentDataTable)
        {
            Int32 WithinBankCount = 0;
            Int32 NationalCurrencyBankCount = 0;


            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                if (PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() == "TB")
                    WithinBankCount++;
                else
                    NationalCurrencyBankCount++;
            }

            // The within-bank batch is always sent before the other-bank batch, and a failure in
            // the first does not stop the second.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            if (WithinBankCount > 0) DoBulkTransferWithinBankPaymentOrderIo(PaymentDataTable, WithinBankCount);
            if (NationalCurrencyBankCount > 0) DoBulkTransferToOtherBankNationalCurrencyPaymentOrderIo(PaymentDataTable, NationalCurrencyBankCount);

            // Same outcome scan as in Payment, but bulk rows may refer to a whole batch (Index 0)
            // rather than a single payment row.
            for (int k = 0; k < ErrorDT.Rows.Count; k++)
            {
                if (ErrorDT.Rows[k]["ResultCode"].ToString() != "")
                {
                    FormError fForm = new FormError(ErrorDT, PaymentDataTable);
                    fForm.ShowDialog();
                    fForm.Dispose();
                    if (TBCConnectionEvent != null)
                    {
                        TBCConnectionArgs e = new TBCConnectionArgs(0, "ResultCode:Error");
                        this.OnTBCConnection(e);
                    }
                    return;
                }
            }
            if (TBCConnectionEvent != null)
            {
                TBCConnectionArgs e = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(e);
            }
        }
        /// <summary>
        /// Packs every "TB" row into one array and sends it in one call. i_ is both the next free
        /// array slot and the value written to position, so the positions run 0, 1, 2 in table
        /// order.
        /// </summary>
        private void DoBulkTransferWithinBankPaymentOrderIo(DataTable PaymentDataTable, Int32 WithinBankCount)
        {
            TransferWithinBankPaymentOrderIo[] myTransferWithinBankPaymentOrderIo = new TransferWithinBankPaymentOrderIo[WithinBankCount];

            int i_ = 0;
            for (int j = 0; j < PaymentDataTable.Rows.Count; j++)
            {
                if (PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() == "TB")
                {
                    TransferWithinBankPaymentOrderIo _test_ = new TransferWithinBankPaymentOrderIo();

                    try
                    {
                        _test_.documentNumber = int.Parse(PaymentDataTable.Rows[j]["DocumentNumber"].ToString().Trim());
                    }
                    catch (Exception ex1)
                    {
                        //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                        FillErrorDT(j, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[j]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                        // A bad document number stops the whole within-bank batch: nothing is sent
                        // for any "TB" row, but this is logged with that row's index, j.
                        return;
                    }

                    // debit
                    _test_.debitAccount = new AccountIdentificationIo();
                    _test_.debitAccount.accountNumber = PaymentDataTable.Rows[j]["PayerAccountNumber"].ToString().Trim();
                    // Starts as "GEL" and is replaced only when the 25-character split applies.
                    _test_.debitAccount.accountCurrencyCode = "GEL";
                    if (PaymentDataTable.Rows[j]["PayerAccountNumber"].ToString().Trim().Length == 25)
                    {
                        _test_.debitAccount.accountNumber = PaymentDataTable.Rows[j]["PayerAccountNumber"].ToString().Trim().Substring(0, 22);
                        _test_.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[j]["PayerAccountNumber"].ToString().Trim().Substring(22, 3);
                    }

                    // credit
                    _test_.creditAccount = new AccountIdentificationIo();
                    _test_.creditAccount.accountNumber = PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim();
                    _test_.creditAccount.accountCurrencyCode = "GEL";
                    if (PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim().Length == 25)
                    {
                        _test_.creditAccount.accountNumber = PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim().Substring(0, 22);
                        _test_.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim().Substring(22, 3);
                    }
                    //amount
                    _test_.amount = new MoneyIo();
                    _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[j]["Amount"].ToString());
                    _test_.amount.currency = PaymentDataTable.Rows[j]["Currency"].ToString().Trim();
                    _test_.beneficiaryName = PaymentDataTable.Rows[j]["BeneficiaryName"].ToString().Trim();
                    _test_.beneficiaryTaxCode = PaymentDataTable.Rows[j]["BeneficiaryInn"].ToString().Trim();
                    //definition
                    _test_.description = PaymentDataTable.Rows[j]["Nomination"].ToString().Trim();
                    _test_.additionalDescription = PaymentDataTable.Rows[j]["AdditionalInformation"].ToString().Trim();
                    // Holds the order's zero-based slot in the batch rather than its row number in
                    // PaymentDataTable.
                    _test_.position = i_;

                    NullsToEmptyString(_test_);

                    //array
                    myTransferWithinBankPaymentOrderIo[i_] = _test_;
                    i_ = i_ + 1;
                }

            }

            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferWithinBankPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(0, "1", ex2.Message);
                return;
            }


            FillErrorDT(0, "", "გაგზავნილია Transfer succeeded");
        }
        /// <summary>
        /// PaymentGELBulk passes the count of non-"TB" rows into the parameter named
        /// WithinBankCount here, so the array size matches the rows this loop selects.
        /// </summary>
        private void DoBulkTransferToOtherBankNationalCurrencyPaymentOrderIo(DataTable PaymentDataTable, Int32 WithinBankCount)
        {
            TransferToOtherBankNationalCurrencyPaymentOrderIo[] myTransferToOtherBankNationalCurrencyPaymentOrderIo = new TransferToOtherBankNationalCurrencyPaymentOrderIo[WithinBankCount];

            int i_ = 0;
            for (int j = 0; j < PaymentDataTable.Rows.Count; j++)
            {
                // This must be the exact inverse of the filter in
                // DoBulkTransferWithinBankPaymentOrderIo, so that each row lands in exactly one
                // batch.
                if (PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() != "TB")
                {
                    TransferToOtherBankNationalCurrencyPaymentOrderIo _test_ = new TransferToOtherBankNationalCurrencyPaymentOrderIo();
                    try
                    {
                        _test_.documentNumber = int.Parse(PaymentDataTable.Rows[j]["DocumentNumber"].ToString().Trim());
                    }
                    catch (Exception ex1)
                    {
                        //  შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული)
                        FillErrorDT(j, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[j]["DocumentNumber"].ToString().Trim() + " " + ex1.Message);
                        return;
                    }

                    // debit
                    _test_.debitAccount = new AccountIdentificationIo();
                    _test_.debitAccount.accountNumber = PaymentDataTable.Rows[j]["PayerAccountNumber"].ToString().Trim();
                    // Unlike the within-bank batch, no 25-character split is applied here: both
                    // account currencies stay "GEL".
                    _test_.debitAccount.accountCurrencyCode = "GEL";

                    // credit
                    _test_.creditAccount = new AccountIdentificationIo();
                    _test_.creditAccount.accountNumber = PaymentDataTable.Rows[j]["BeneficiaryAccountNumber"].ToString().Trim();
                    _test_.creditAccount.accountCurrencyCode = "GEL";

                    //amount
                    _test_.amount = new MoneyIo();
                    _test_.amount.amount = decimal.Parse(PaymentDataTable.Rows[j]["Amount"].ToString());
                    _test_.amount.currency = PaymentDataTable.Rows[j]["Currency"].ToString().Trim();
                    _test_.beneficiaryName = PaymentDataTable.Rows[j]["BeneficiaryName"].ToString().Trim();
                    _test_.beneficiaryTaxCode = PaymentDataTable.Rows[j]["BeneficiaryInn"].ToString().Trim();

                    //definition
                    _test_.description = PaymentDataTable.Rows[j]["Nomination"].ToString().Trim();
                    _test_.additionalDescription = PaymentDataTable.Rows[j]["AdditionalInformation"].ToString().Trim();
                    _test_.position = i_;

                    NullsToEmptyString(_test_);

                    //array
                    myTransferToOtherBankNationalCurrencyPaymentOrderIo[i_] = _test_;
                    i_ = i_ + 1;
                }

            }

            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                PaymentOrderResultIo[] myBaseQueryResult = myPayment.ImportSinglePaymentOrders(myTransferToOtherBankNationalCurrencyPaymentOrderIo);
            }
            catch (System.Exception ex2)
            {
                //  შეცდომა ჩაწერისას 
                FillErrorDT(0, "1", ex2.Message);
                return;
            }


            FillErrorDT(0, "", "გაგზავნილია Transfer succeeded");
        }

        /// <summary>
        /// Fills DataTableForStatement from the movements returned for one account and period,
        /// sorts the rows by date, and writes the balance and statement tables together to one XML
        /// file. Precondition: the statement table starts empty, because the rows are addressed as
        /// Rows[i] right after each Add.
        /// </summary>
        private void GetStatement(string Account, string Currency_, DateTime FromDate, DateTime ToDate, string FilePath, DataTable DataTableForStatement,
                                  DataTable DataTableForAccountBalance, DataTable DataTableForCurrencyRate)
        {
            WriteResultXML x = new WriteResultXML();
            // The three tables are passed to WriteResultXML before any rows are added, so the
            // column names used below must exist in whatever it sets up.
            x.CreateDTForExportStatement(DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);


            AccountMovementDetailIo[] myAccountMovementDetail;

            AccountMovementFilterIo myAccountMovementFilter = new AccountMovementFilterIo();
            myAccountMovementFilter.accountNumber = Account;
            myAccountMovementFilter.accountCurrencyCode = Currency_;
            myAccountMovementFilter.periodFrom = FromDate;
            // The XmlSerializer convention for value-type fields: without the matching *Specified
            // flag set to true, the date would be left out of the request.
            myAccountMovementFilter.periodFromSpecified = true;
            myAccountMovementFilter.periodTo = ToDate;
            myAccountMovementFilter.periodToSpecified = true;

            global::BaseQueryResultIo myBaseQueryResult;
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                myBaseQueryResult = myMovementService.GetAccountMovements(myAccountMovementFilter, out myAccountMovementDetail);
                // myAccountMovementDetail is filled through the out parameter; an exception
                // anywhere in this block, including a null array, is reported with code 1 and
                // nothing is written.
                for (int i = 0; i < myAccountMovementDetail.Length; i++)
                {
                    DataTableForStatement.Rows.Add();
                    DataTableForStatement.Rows[i]["Date"] = myAccountMovementDetail[i].valueDate.ToString("yyyy-MM-dd");
                    DataTableForStatement.Rows[i]["Doc"] = myAccountMovementDetail[i].documentNumber;
                    DataTableForStatement.Rows[i]["DebitAmount"] = (myAccountMovementDetail[i].debitCredit == 0 ? "0.00" : myAccountMovementDetail[i].amount.ToString());
                    DataTableForStatement.Rows[i]["CreditAmount"] = (myAccountMovementDetail[i].debitCredit != 0 ? "0.00" : myAccountMovementDetail[i].amount.ToString());

                    //Sender
                    if (myAccountMovementDetail[i].debitCredit == 1)
                    {
                        DataTableForStatement.Rows[i]["DebitAmount"] = "0.00";
                        // "0.00" always gives two decimals: 1234.5 becomes "1234.50" and 7 becomes
                        // "7.00".
                        DataTableForStatement.Rows[i]["CreditAmount"] = myAccountMovementDetail[i].amount.amount.ToString("0.00");
                        DataTableForStatement.Rows[i]["Sender"] = myAccountMovementDetail[i].partnerName;
                        DataTableForStatement.Rows[i]["SenderCode"] = myAccountMovementDetail[i].partnerTaxCode;
                        DataTableForStatement.Rows[i]["SenderBankeCode"] = myAccountMovementDetail[i].partnerBankCode;
                    }
                    else
                    {
                        DataTableForStatement.Rows[i]["DebitAmount"] = myAccountMovementDetail[i].amount.amount.ToString("0.00");
                        DataTableForStatement.Rows[i]["CreditAmount"] = "0.00";
                        DataTableForStatement.Rows[i]["Receiver"] = myAccountMovementDetail[i].partnerName;
                        DataTableForStatement.Rows[i]["ReceiverCode"] = myAccountMovementDetail[i].partnerTaxCode;
                        DataTableForStatement.Rows[i]["ReceiverBankeCode"] = myAccountMovementDetail[i].partnerBankCode;
                    }
                    //Corespondent

                    DataTableForStatement.Rows[i]["CorAccount"] = myAccountMovementDetail[i].partnerAccountNumber;

                    DataTableForStatement.Rows[i]["Comment"] = myAccountMovementDetail[i].description;
                }
                // Dates are stored as yyyy-MM-dd strings, so sorting the text gives chronological
                // order.
                DataTableForStatement.DefaultView.Sort = "Date";
                // The sorted copy replaces only the local reference: the caller's table keeps its
                // unsorted rows, and the sorted copy is the one written below.
                DataTableForStatement = DataTableForStatement.DefaultView.ToTable();

            }
            catch (System.Exception e)
            {
                if (TBCConnectionEvent != null)
                {
                    TBCConnectionArgs eKV = new TBCConnectionArgs(1, e.Message);
                    this.OnTBCConnection(eKV);
                }
                return;
            }
            try
            {
                //write statement and ballance
                DataSet myDataSet = new DataSet();
                // A DataTable can belong to only one DataSet. If a table is already in one, Add
                // throws, and the catch below reports it together with the path.
                myDataSet.Tables.Add(DataTableForAccountBalance);
                myDataSet.Tables.Add(DataTableForStatement);
                // WriteSchema stores the column types with the data so the file can be read back
                // with the same structure. The file name is fixed, so each run overwrites the
                // previous result in FilePath.
                myDataSet.WriteXml(FilePath + "\\DorvotroBankResult.xml", XmlWriteMode.WriteSchema);
            }
            catch (System.Exception e)
            {
                if (TBCConnectionEvent != null)
                {
                    TBCConnectionArgs eKV = new TBCConnectionArgs(1, "\r\n" + e.Message + "\r\nFilePath = " + FilePath);
                    this.OnTBCConnection(eKV);
                }
                return;
            }

            // OK is raised only after both the download and the file write have succeeded.
            if (TBCConnectionEvent != null)
            {
                TBCConnectionArgs eKV = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(eKV);
            }
        }

        /// <summary>
        /// Adds one outcome row per call, and creates the columns on the first call. The third
        /// column's name ends with a space, so any lookup by name must use "Error " exactly. Values
        /// are added by position: index, code, then text.
        /// </summary>
        private void FillErrorDT(int Index, string ResultCode, string ResultDescription)
        {
            if (ErrorDT.Columns.Count == 0)
            {
                ErrorDT.Columns.Add("Index", typeof(Int32));
                ErrorDT.Columns.Add("ResultCode", typeof(String));
                ErrorDT.Columns.Add("Error ", typeof(String));
            }

            ErrorDT.Rows.Add(Index, ResultCode, ResultDescription);

            return;
        }

        /// <summary>
        /// Uses reflection on the runtime type of instance, not on T. For each public property,
        /// GetProperty(name, typeof(string)) finds a match only if the property is of type string,
        /// so non-string properties are skipped. Nested objects such as debitAccount or amount are
        /// not visited, so their own string properties are left as they are.
        /// </summary>
        private static void NullsToEmptyString<T>(T instance)
        {
            var myType = instance.GetType();
            var properties = myType.GetProperties();

            foreach (var prop in properties)
            {
                var propInfo = myType.GetProperty(prop.Name, typeof(string));
                if (propInfo != null)
                {
                    var value = (string)propInfo.GetValue(instance);

                    // Only null values are replaced; existing strings, including empty ones, are
                    // left unchanged.
                    if (value == null)
                    {
                        propInfo.SetValue(instance, "");
                    }
                }
            }
        }
    }
}
