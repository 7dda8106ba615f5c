/*
 * Sends payment orders to a bank's web service and downloads account statements from it, choosing
 * the work from a Command value in the first row of the first table of an imported DataSet.
 * Payment rows come from the second table: single sends sort each row into one of four order
 * types, while bulk sends build one batch of national-currency orders. Per-row problems and the
 * send outcome collect in ErrorDT, a FormError dialog shows them, and the TBCConnectionEvent event
 * carries progress and final result text back to the caller. Statements arrive page by page from
 * the movement service, each page after the first needing a new one-time code typed into
 * FormDGPass, and the rows are saved with the balance table as an XML file with schema.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using GarvaRix.MovementService;
using GarvaRix.PaymentService;

namespace GarvaRix
{
    /// <summary>
    /// Holds one proxy for the payment service and one for the movement service, and reports
    /// through TBCConnectionEvent; every raise in this class is guarded by a check that h is not
    /// null.
    /// </summary>
    public class Communication
    {
        /// <summary>
        /// Combined delegate of all TBCConnectionEvent subscribers, kept by the custom add and
        /// remove accessors below; it is null while nobody is subscribed.
        /// </summary>
        private TBCConnectionEventHandler h;
        /// <summary>
        /// The two proxies are created once per instance; each command overwrites their security
        /// header and URL before calling them, so settings never carry over from an earlier
        /// command.
        /// </summary>
        PaymentService.PaymentService myPayment = new PaymentService.PaymentService();
        MovementService.MovementService myMovementService = new MovementService.MovementService();
        /// <summary>
        /// Subscribing combines the handler into h and unsubscribing removes it; adding the same
        /// handler twice makes it run twice.
        /// </summary>
        public event TBCConnectionEventHandler TBCConnectionEvent
        {
            add
            {
                this.h = (TBCConnectionEventHandler)Delegate.Combine(this.h, value);
            }
            remove
            {
                this.h = (TBCConnectionEventHandler)Delegate.Remove(this.h, value);
            }
        }
        /// <summary>
        /// Calls h directly without a null check, so every caller here tests h != null first; a new
        /// caller must do the same or a raise with no subscriber throws NullReferenceException.
        /// </summary>
        protected virtual void OnTBCConnection(TBCConnectionArgs e)
        {
            this.h(this, e);
        }
        /// <summary>
        /// Entry point: reads the command from Tables[0].Rows[0]["Command"], which must exist,
        /// because a DataSet with an empty first table throws before any event is raised. DateFrom,
        /// DateTo, ResultFilePath and the three DataTables are used only by the Statement command.
        /// </summary>
        public void SendAndReceive(string User, string Password, string DGPass, string UrlStr, DataSet DataSetForImport_, DateTime DateFrom, DateTime DateTo, string ResultFilePath, DataTable DataTableForStatement, DataTable DataTableForAccountBalance ,DataTable DataTableForCurrencyRate)
        {
            // Kept in a field so the same DataSet is available to the rest of the instance after
            // dispatch.
            DataSetForImport = DataSetForImport_;
            // Each command starts with no result rows, so an earlier send's errors are not shown again.
            ErrorDT.Rows.Clear();
            switch (DataSetForImport.Tables[0].Rows[0]["Command"].ToString())
            {
                // Both single-payment commands share one path; Payment decides the order type per
                // row, so the command does not fix the currency.
                case "PaymentForeign":
                case "PaymentGEL":
                    SetPaymentHeader(User, Password, DGPass, UrlStr);
                    Payment(DataSetForImport.Tables[1]);
                    break;
                // Bulk sending goes through a batch request instead of separate orders, and its
                // orders are always treated as GEL.
                case "PaymentGELBulk":
                    SetPaymentHeader(User, Password, DGPass, UrlStr);
                    PaymentGELBulk(DataSetForImport.Tables[1]);
                    break;
                // The account and currency to query come from the same first-table row that
                // carries the command, not from the method arguments.
                case "Statement":
                    SetMovementHeader(User, Password, DGPass, UrlStr);
                    GetStatement(DataSetForImport.Tables[0].Rows[0]["StatementAccount"].ToString(),
                                  DataSetForImport.Tables[0].Rows[0]["StatementCurrency"].ToString(),
                                  DateFrom, DateTo, ResultFilePath, DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);
                    break;
                // Accepted but does nothing: no service call and no event, so the caller gets no
                // result message for this command.
                case "GetCurrencyRate":
                    break;
                // Any other command raises one event with code 1 and the unknown command appended
                // to the message.
                default:
                  if (h != null)
                    {
                        TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, "გაურკვეველი ბრძანება. \nError in command.\n" + DataSetForImport.Tables[0].Rows[0]["Command"].ToString());
                        this.OnTBCConnection(tBCConnectionArgs);
                    }
                    break;
            }
            
        }

        /// <summary>
        /// Fills a fresh security header for the payment proxy: User and Password go into the
        /// username token and the one-time code DGPass into its Nonce; it must run before any
        /// payment call.
        /// </summary>
        private void SetPaymentHeader(string User, string Password, string DGPass, string UrlStr)
        {
            myPayment.secHeader = new GarvaRix.PaymentService.Security();
            myPayment.secHeader.UsernameToken = new GarvaRix.PaymentService.UsernameToken();
            myPayment.secHeader.UsernameToken.Username = User;
            myPayment.secHeader.UsernameToken.Password = Password;
            myPayment.secHeader.UsernameToken.Nonce = DGPass;
            myPayment.Url = UrlStr;
        }
        /// <summary>
        /// Same header setup for the movement proxy; GetStatement later swaps only the Nonce when
        /// the user enters a new code for the next page.
        /// </summary>
        private void SetMovementHeader(string User, string Password, string DGPass, string UrlStr)
        {
            myMovementService.secHeader = new GarvaRix.MovementService.Security();
            myMovementService.secHeader.UsernameToken = new GarvaRix.MovementService.UsernameToken();
            myMovementService.secHeader.UsernameToken.Username = User;
            myMovementService.secHeader.UsernameToken.Password = Password;
            myMovementService.secHeader.UsernameToken.Nonce = DGPass;
            myMovementService.Url = UrlStr;
        }
        #region Outcome
        /// <summary>
        /// Shared result table for all sends on this instance; its columns are created on the first
        /// FillErrorDT call, and SendAndReceive clears its rows before each command.
        /// </summary>
        DataTable ErrorDT = new DataTable();
        /// <summary>
        /// Builds one order per row into paymentOrders, sends them all in one
        /// ImportSinglePaymentOrders call, records the outcome in ErrorDT, and then either shows
        /// FormError or reports "ResultCode:OK".
        /// </summary>
        private void Payment(DataTable PaymentDataTable)
        {
            // The array length equals the row count, and each Do* builder writes its order at the
            // same index as its row.
            paymentOrders = new PaymentOrderIo[PaymentDataTable.Rows.Count];
            bool boolTreasuryTransfer;
            bool boolGel;
            bool boolOwnAccount;
            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                boolTreasuryTransfer = false;
                boolGel = false;
                boolOwnAccount = false;// false = other, true= own account
                // The checks decide the order type with a fixed precedence: a nonempty
                // TreasuryCode wins, then a beneficiary account marked TB, then the currency. For
                // example, a row with a treasury code and a TB beneficiary becomes a treasury
                // order.
                if (PaymentDataTable.Rows[i]["TreasuryCode"].ToString().Trim() != "")
                    boolTreasuryTransfer = true;

                // Case-insensitive after trimming, so "gel " counts as GEL.
                if (PaymentDataTable.Rows[i]["Currency"].ToString().Trim().ToUpper() == "GEL")
                    boolGel = true;

                // Reads the characters at index 4 and 5 of the trimmed beneficiary account; the
                // number must be at least six characters long, or Substring throws
                // ArgumentOutOfRangeException, which is not caught in this method.
                if (PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() == "TB")
                    boolOwnAccount = true;

                if (boolTreasuryTransfer)
                {
                    DoTreasuryTransferPaymentOrderIo(PaymentDataTable, i);

                }
                else if (boolOwnAccount)//Own account
                {
                    DoTransferWithinBankPaymentOrderIo(PaymentDataTable, i);

                }
                else
                {
                    if (boolGel)
                        DoTransferToOtherBankNationalCurrencyPaymentOrderIo(PaymentDataTable, i);
                    else
                        DoTransferToOtherBankForeignCurrencyPaymentOrderIo(PaymentDataTable, i);

                }
            }
            int InputError = ErrorDT.Rows.Count;
            try
            {
                // Sets TLS 1.2 on the process-wide ServicePointManager just before the call, so it
                // also applies to every later connection in the process.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                // A thrown exception becomes one ErrorDT row with code "1" and the exception text;
                // a normal return adds a row with an empty code and the success text. Nothing is
                // sent while a builder has recorded an error, since its row's slot is then empty.
                if (InputError == 0)
                {
                    myPayment.ImportSinglePaymentOrders(paymentOrders);
                    FillErrorDT(InputError, "", "გაგზავნილია Transfer succeeded");
                }
            }
            catch (Exception ex)
            {
                FillErrorDT(InputError, "1", ex.Message);
            }
            // Any row with a nonempty ResultCode counts as a failure, whether it came from a
            // builder ("2" for a bad document number or amount) or from the send ("1"). Only the
            // first such row triggers the dialog, and the method then returns.
            for (int i = 0; i < ErrorDT.Rows.Count; i++)
                if (ErrorDT.Rows[i]["ResultCode"].ToString() != "")
                {
                    // FormError gets both the result rows and the source rows, so it can show each
                    // Index next to its input row; ShowDialog blocks until the user closes it.
                    FormError formError = new FormError(ErrorDT, PaymentDataTable);
                    formError.ShowDialog();
                    formError.Dispose();
                    if (h != null)
                    {
                        TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:Error");
                        this.OnTBCConnection(tBCConnectionArgs);
                    }
                    return;
                }
            // Reached only when every ErrorDT row has an empty ResultCode; code 0 marks a final
            // result, while progress and error text elsewhere use code 1.
            if (h != null)
            {
                TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(tBCConnectionArgs);
            }
        }


        /// <summary>
        /// Treasury order: both accounts and the amount are always GEL, and the row's treasury
        /// code, taxpayer code and taxpayer name are added to the common fields.
        /// </summary>
        private void DoTreasuryTransferPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TreasuryTransferPaymentOrderIo paymentOrderIo = new TreasuryTransferPaymentOrderIo();
            try
            {
                paymentOrderIo.position = index;
                // Trimmed before parsing, so " 15 " gives 15; text that is empty, non-numeric or
                // outside Int32 range goes to the catch.
                paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
                paymentOrderIo.documentNumberSpecified = true;
            }
            catch (Exception ex)
            {
                // Records error code "2" for this row and returns before the order is stored, so
                // its slot in paymentOrders stays unset.
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex.Message);
                return;
            }
            paymentOrderIo.debitAccount = new AccountIdentificationIo();
            paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            paymentOrderIo.debitAccount.accountCurrencyCode = "GEL";

            paymentOrderIo.creditAccount = new AccountIdentificationIo();
            paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            paymentOrderIo.creditAccount.accountCurrencyCode = "GEL";
            paymentOrderIo.amount = new MoneyIo();
            // Decimal.Parse follows the current culture's decimal separator, and the Amount column
            // is parsed without trimming; a parse failure records error code "2" for this row.
            if (!ParseAmount(PaymentDataTable, index, paymentOrderIo.amount)) return;
            paymentOrderIo.amount.currency = "GEL";
            paymentOrderIo.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            paymentOrderIo.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();
            paymentOrderIo.treasuryCode = PaymentDataTable.Rows[index]["TreasuryCode"].ToString().Trim();
            paymentOrderIo.taxpayerCode = PaymentDataTable.Rows[index]["TaxpayerCode"].ToString().Trim();
            paymentOrderIo.taxpayerName = PaymentDataTable.Rows[index]["TaxpayerName"].ToString().Trim();
            // Runs after every field is set, so each public string property left null on this
            // order object is sent as an empty string.
            NullsToEmptyString(paymentOrderIo); //set empty string to null properties
            paymentOrders[index] = paymentOrderIo;
        }

        /// <summary>
        /// Order between accounts marked TB; payer and beneficiary accounts may carry their
        /// currency as a three-letter suffix.
        /// </summary>
        private void DoTransferWithinBankPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferWithinBankPaymentOrderIo paymentOrderIo = new TransferWithinBankPaymentOrderIo();
            try
            {
                paymentOrderIo.position = index;
                paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
                paymentOrderIo.documentNumberSpecified = true;
            }
            catch (Exception ex)
            {
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numeric):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex.Message);
                return;
            }

            paymentOrderIo.debitAccount = new AccountIdentificationIo();
            paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            paymentOrderIo.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            // A 25-character account number is split into 22 characters of account and 3 of
            // currency, overriding the Currency column. For example, a 22-character number
            // followed by "USD" becomes that number with currency "USD"; any other length keeps
            // the whole number and the Currency column.
            if (PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Length == 25)
            {
                paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(0, 22);
                paymentOrderIo.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            paymentOrderIo.creditAccount = new AccountIdentificationIo();
            paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            paymentOrderIo.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            // The beneficiary side follows the same 25-character rule independently, so the two
            // accounts can end up with different currency codes.
            if (PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Length == 25)
            {
                paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Substring(0, 22);
                paymentOrderIo.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            // BeneficiaryInn feeds the beneficiary tax code field.
            paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
            paymentOrderIo.beneficiaryTaxCode = PaymentDataTable.Rows[index]["BeneficiaryInn"].ToString().Trim();
            paymentOrderIo.amount = new MoneyIo();
            if (!ParseAmount(PaymentDataTable, index, paymentOrderIo.amount)) return;
            paymentOrderIo.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            paymentOrderIo.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            paymentOrderIo.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();

            NullsToEmptyString(paymentOrderIo); //set empty string to null properties
            paymentOrders[index] = paymentOrderIo;
        }

        /// <summary>
        /// GEL order to an account at another bank; account currencies are fixed to GEL, while the
        /// amount currency is still taken from the Currency column, which is GEL on this path
        /// because Payment only chooses this builder for GEL rows.
        /// </summary>
        private void DoTransferToOtherBankNationalCurrencyPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferToOtherBankNationalCurrencyPaymentOrderIo paymentOrderIo = new TransferToOtherBankNationalCurrencyPaymentOrderIo();
            try
            {
                paymentOrderIo.position = index;
                paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
                paymentOrderIo.documentNumberSpecified = true;
            }
            catch (Exception ex)
            {
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex.Message);
                return;
            }
            paymentOrderIo.debitAccount = new AccountIdentificationIo();
            paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            paymentOrderIo.debitAccount.accountCurrencyCode = "GEL";

            paymentOrderIo.creditAccount = new AccountIdentificationIo();
            paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            paymentOrderIo.creditAccount.accountCurrencyCode = "GEL";
            paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
            paymentOrderIo.beneficiaryTaxCode = PaymentDataTable.Rows[index]["BeneficiaryInn"].ToString().Trim();
            paymentOrderIo.amount = new MoneyIo();
            if (!ParseAmount(PaymentDataTable, index, paymentOrderIo.amount)) return;
            paymentOrderIo.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            paymentOrderIo.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            paymentOrderIo.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();
            NullsToEmptyString(paymentOrderIo); //set empty string to null properties
            paymentOrders[index] = paymentOrderIo;
        }

        /// <summary>
        /// Foreign-currency order to another bank; only the payer account gets the 25-character
        /// currency split, and the beneficiary account keeps the Currency column.
        /// </summary>
        private void DoTransferToOtherBankForeignCurrencyPaymentOrderIo(DataTable PaymentDataTable, int index)
        {
            TransferToOtherBankForeignCurrencyPaymentOrderIo paymentOrderIo = new TransferToOtherBankForeignCurrencyPaymentOrderIo();
            try
            {
                paymentOrderIo.position = index;
                paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim());
                paymentOrderIo.documentNumberSpecified = true;
            }
            catch (Exception ex)
            {
                FillErrorDT(index, "2", "შეცდომა დოკუმენტის ნომერში (უნდა იყოს ციფრული) Error in document number (Must be numberic):" + PaymentDataTable.Rows[index]["DocumentNumber"].ToString().Trim() + " " + ex.Message);
                return;
            }
            paymentOrderIo.debitAccount = new AccountIdentificationIo();
            paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim();
            paymentOrderIo.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            if (PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Length == 25)
            {
                paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(0, 22);
                paymentOrderIo.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["PayerAccountNumber"].ToString().Trim().Substring(22, 3);
            }
            paymentOrderIo.creditAccount = new AccountIdentificationIo();
            paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[index]["BeneficiaryAccountNumber"].ToString().Trim();
            paymentOrderIo.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();

            paymentOrderIo.amount = new MoneyIo();
            if (!ParseAmount(PaymentDataTable, index, paymentOrderIo.amount)) return;
            paymentOrderIo.amount.currency = PaymentDataTable.Rows[index]["Currency"].ToString().Trim();
            paymentOrderIo.description = PaymentDataTable.Rows[index]["Nomination"].ToString().Trim();
            paymentOrderIo.additionalDescription = PaymentDataTable.Rows[index]["AdditionalInformation"].ToString().Trim();

            // BeneficiaryName may hold both name and address separated by the first '/'; without a
            // slash the address is a single space.
            int count = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().IndexOf('/');
            if (count == -1)
            {
                paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim();
                paymentOrderIo.beneficiaryAddress = " ";
            }
            else
            {
                // The name is everything before the slash and the address everything after it,
                // both trimmed. For "ACME / Main St 1" or "ACME/Main St 1" the name is "ACME" and
                // the address is "Main St 1".
                paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().Substring(0, count).Trim();
                paymentOrderIo.beneficiaryAddress = PaymentDataTable.Rows[index]["BeneficiaryName"].ToString().Trim().Substring(count + 1).Trim();
            }

            paymentOrderIo.beneficiaryBankCode = PaymentDataTable.Rows[index]["BeneficiaryBankCode"].ToString().Trim();
            paymentOrderIo.beneficiaryBankName = PaymentDataTable.Rows[index]["BeneficiaryBankName"].ToString().Trim();
            paymentOrderIo.intermediaryBankCode = PaymentDataTable.Rows[index]["IntermediaryBankCode"].ToString().Trim();
            paymentOrderIo.intermediaryBankName = PaymentDataTable.Rows[index]["IntermediaryBankName"].ToString().Trim();
            // Charges is passed as typed, after trimming, as the charge details of the order.
            paymentOrderIo.chargeDetails = PaymentDataTable.Rows[index]["Charges"].ToString().Trim();

            NullsToEmptyString(paymentOrderIo); //set empty string to null properties
            paymentOrders[index] = paymentOrderIo;
        }






        //tanxis gadmoricxva
        private void PaymentGEL(DataTable PaymentDataTable)
        {
            // Builds own-account transfers with the credit side taken from PayerAccountNumber and
            // the debit side from BeneficiaryAccountNumber, sends them with
            // ImportSinglePaymentOrders, and reports any exception as a code-1 event instead of an
            // ErrorDT row.
            TransferToOwnAccountPaymentOrderIo[] paymentOrders = new TransferToOwnAccountPaymentOrderIo[PaymentDataTable.Rows.Count];
            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                TransferToOwnAccountPaymentOrderIo paymentOrderIo = new TransferToOwnAccountPaymentOrderIo();
                paymentOrderIo.creditAccount = new AccountIdentificationIo();
                paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[i]["PayerAccountNumber"].ToString().Trim();
                paymentOrderIo.creditAccount.accountCurrencyCode = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();
                // A bad document number here throws straight out of the method, since this builder
                // has no try block around the parse.
                paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[i]["DocumentNumber"].ToString().Trim());
                paymentOrderIo.debitAccount = new AccountIdentificationIo();
                paymentOrderIo.debitAccount.accountNumber = PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim();
                paymentOrderIo.debitAccount.accountCurrencyCode = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();
                paymentOrderIo.amount = new MoneyIo();
                paymentOrderIo.amount.amount = Decimal.Parse(PaymentDataTable.Rows[i]["Amount"].ToString());
                paymentOrderIo.amount.currency = PaymentDataTable.Rows[i]["Currency"].ToString().Trim();
                paymentOrderIo.description = PaymentDataTable.Rows[i]["Nomination"].ToString().Trim();
                paymentOrderIo.additionalDescription = PaymentDataTable.Rows[i]["AdditionalInformation"].ToString().Trim();

                if (PaymentDataTable.Rows[i]["PayerInn"].ToString().Trim() == "")
                {
                }
                else
                {
                }
                NullsToEmptyString(paymentOrderIo); //set empty string to null properties
                paymentOrders[i] = paymentOrderIo;
            }
            try
            {
                myPayment.ImportSinglePaymentOrders(paymentOrders);
            }
            catch (Exception ex)
            {
                if (h != null)
                {
                    TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, ex.Message);
                    this.OnTBCConnection(tBCConnectionArgs);
                }
                return;
            }
            if (h != null)
            {
                TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(tBCConnectionArgs);
            }
        }



        /// <summary>
        /// Bulk path: DoBulkTransferIo fills ErrorDT, then the same rule as Payment applies, where
        /// any nonempty ResultCode shows FormError and reports "ResultCode:Error", and otherwise
        /// "ResultCode:OK" is reported.
        /// </summary>
        private void PaymentGELBulk(DataTable PaymentDataTable)
        {
            DoBulkTransferIo(PaymentDataTable);
            //check ErrorDT
            for (int i = 0; i < ErrorDT.Rows.Count; i++)
                if (ErrorDT.Rows[i]["ResultCode"].ToString() != "")
                {
                    FormError formError = new FormError(ErrorDT, PaymentDataTable);
                    formError.ShowDialog();
                    formError.Dispose();
                    if (h != null)
                    {
                        TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:Error");
                        this.OnTBCConnection(tBCConnectionArgs);
                    }
                    return;
                }
            if (h != null)
            {
                TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(tBCConnectionArgs);
            }
        }

        /// <summary>
        /// Packs every row into one batch whose debit account is the first row's payer account in
        /// GEL; payer accounts on later rows are not read.
        /// </summary>
        private void DoBulkTransferIo(DataTable PaymentDataTable)
        {
            ImportBatchPaymentOrderRequestIo importBatchPaymentOrderRequest = new ImportBatchPaymentOrderRequestIo();
            // Every batch gets the same fixed name.
            importBatchPaymentOrderRequest.batchName = "Batch import";
            importBatchPaymentOrderRequest.debitAccountIdentification = new AccountIdentificationIo();
            importBatchPaymentOrderRequest.debitAccountIdentification.accountNumber = "";
            // With no rows the debit account number stays "", and the batch is sent with an empty
            // order array.
            if (PaymentDataTable.Rows.Count > 0) importBatchPaymentOrderRequest.debitAccountIdentification.accountNumber = PaymentDataTable.Rows[0]["PayerAccountNumber"].ToString().Trim();
            importBatchPaymentOrderRequest.debitAccountIdentification.accountCurrencyCode = "GEL";

            PaymentOrderIo[] paymentOrder = new PaymentOrderIo[PaymentDataTable.Rows.Count];
            // cnt advances once in each branch, so it always equals i and the array is filled in
            // row order with no gaps.
            int cnt = 0;
            for (int i = 0; i < PaymentDataTable.Rows.Count; i++)
            {
                // Same six-character test as Payment: TB at index 4–5 selects a within-bank order,
                // anything else a national-currency order to another bank.
                if (PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim().Substring(4, 2).ToUpper() == "TB")//within bank
                {
                    TransferWithinBankPaymentOrderIo paymentOrderIo = new TransferWithinBankPaymentOrderIo();
                    // Batch positions are 1-based, unlike single orders, which use the 0-based row
                    // index.
                    paymentOrderIo.position = i + 1;
                    try
                    {
                        paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[i]["DocumentNumber"].ToString().Trim());
                        paymentOrderIo.documentNumberSpecified = true;
                    }
                    catch
                    {
                        // In a batch a bad document number is not an error: the order is sent
                        // without one, and no ErrorDT row is added.
                        paymentOrderIo.documentNumberSpecified = false;
                    }

                    paymentOrderIo.creditAccount = new AccountIdentificationIo();
                    paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim();
                    paymentOrderIo.creditAccount.accountCurrencyCode = "GEL";
                    paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[i]["BeneficiaryName"].ToString().Trim();
                    paymentOrderIo.beneficiaryTaxCode = PaymentDataTable.Rows[i]["BeneficiaryInn"].ToString().Trim();

                    paymentOrderIo.amount = new MoneyIo();
                    if (!ParseAmount(PaymentDataTable, i, paymentOrderIo.amount)) return;
                    paymentOrderIo.amount.currency = "GEL";
                    paymentOrderIo.description = PaymentDataTable.Rows[i]["Nomination"].ToString().Trim();
                    paymentOrderIo.additionalDescription = PaymentDataTable.Rows[i]["AdditionalInformation"].ToString().Trim();
                    NullsToEmptyString(paymentOrderIo); //set empty string to null properties
                    paymentOrder[cnt] = paymentOrderIo;
                    cnt++;
                }
                else //other bank
                {
                    TransferToOtherBankNationalCurrencyPaymentOrderIo paymentOrderIo = new TransferToOtherBankNationalCurrencyPaymentOrderIo();
                    paymentOrderIo.position = i + 1;
                    try
                    {
                        paymentOrderIo.documentNumber = Int32.Parse(PaymentDataTable.Rows[i]["DocumentNumber"].ToString().Trim());
                        paymentOrderIo.documentNumberSpecified = true;
                    }
                    catch
                    {
                        paymentOrderIo.documentNumberSpecified = false;
                    }
                    paymentOrderIo.creditAccount = new AccountIdentificationIo();
                    paymentOrderIo.creditAccount.accountNumber = PaymentDataTable.Rows[i]["BeneficiaryAccountNumber"].ToString().Trim();
                    paymentOrderIo.creditAccount.accountCurrencyCode = "GEL";
                    paymentOrderIo.beneficiaryName = PaymentDataTable.Rows[i]["BeneficiaryName"].ToString().Trim();
                    paymentOrderIo.beneficiaryTaxCode = PaymentDataTable.Rows[i]["BeneficiaryInn"].ToString().Trim();

                    paymentOrderIo.amount = new MoneyIo();
                    if (!ParseAmount(PaymentDataTable, i, paymentOrderIo.amount)) return;
                    paymentOrderIo.amount.currency = "GEL";
                    paymentOrderIo.description = PaymentDataTable.Rows[i]["Nomination"].ToString().Trim();
                    paymentOrderIo.additionalDescription = PaymentDataTable.Rows[i]["AdditionalInformation"].ToString().Trim();

                    NullsToEmptyString(paymentOrderIo); //set empty string to null properties
                    paymentOrder[cnt] = paymentOrderIo;
                    cnt++;
                }
            }
            // Both order types derive from PaymentOrderIo, so they share one array in the request.
            importBatchPaymentOrderRequest.paymentOrder = paymentOrder;
            try
            {
                // The response is not read; reaching the next statement without an exception is
                // what counts as success.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                myPayment.ImportBatchPaymentOrder(importBatchPaymentOrderRequest);
            }
            catch (Exception ex)
            {
                // Batch errors are recorded against index 0, because the failure belongs to the
                // whole batch and not to one row.
                FillErrorDT(0, "1", ex.Message);
                return;
            }
            FillErrorDT(0, "", "გაგზავნილია Transfer succeeded");
        }

        #endregion

        #region Income


        /// <summary>
        /// Downloads movements for one account and currency between FromDate and ToDate, appends
        /// them to DataTableForStatement, optionally sorts them, and writes them with the balance
        /// table to DorvotroBankResult.xml inside FilePath.
        /// </summary>
        private void GetStatement(string Account, string Currency_, DateTime FromDate, DateTime ToDate, string FilePath, DataTable DataTableForStatement, DataTable DataTableForAccountBalance, DataTable DataTableForCurrencyRate)
        {
            WriteResultXML WriteResultXML_ = new WriteResultXML();
            // Prepares the three output tables before any rows are added; the row fields set below
            // rely on the columns it creates.
            WriteResultXML_.CreateDTForExportStatement(DataTableForStatement, DataTableForAccountBalance, DataTableForCurrencyRate);

            AccountMovementDetailIo[] accountMovements;
            AccountMovementFilterIo filter = new AccountMovementFilterIo();
            filter.accountNumber = Account;
            filter.accountCurrencyCode = Currency_;
            filter.periodFrom = FromDate;
            filter.periodFromSpecified = true;
            filter.periodTo = ToDate;
            filter.periodToSpecified = true;


            // Page size comes from the per-user registry and defaults to 700, a value that is also
            // written there on first use; a non-numeric registry value makes int.Parse throw
            // before the try block.
            string limit = GetRegistry("GarvaRix_pageSize", "700", true);

            //“შეტყობინების ორიგინალი ID” საჭიროა რადგან ზოგ შემთხვვაში მოძრაობა ერთ დოკუმენტში მოდის. მისი გამოტანისთვის data tablage-ში უნდა დავამატოთ კოლუმნი “ID”
            try { DataTableForStatement.Columns.Add("ID", typeof(string)); } catch { }


            filter.pager = new BasePagerIo();
            filter.pager.pageSize = int.Parse(limit);
            string tmp;
            try
            {
                int pageIndex = 0;
                int indexCount = 0;
                int MaxIndex = 0;
                int TotalCount = 0;
                // Ends when a page comes back empty, when the rows fetched reach totalCount, or
                // when the user cancels the code prompt. With pageSize 700 and totalCount 1500,
                // page 0 gives 700, page 1 gives 1400, and page 2 gives 1500 and stops, so three
                // requests are made and the user is asked for a code twice.
                while (pageIndex >= 0)
                {
                    tmp = "გვ/Pg[" + pageIndex + "] მოთხ/Req" + "\nზმ/sz[" + filter.pager.pageSize + "]";
                    if (h != null)
                    {
                        TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, tmp);
                        this.OnTBCConnection(tBCConnectionArgs);
                    }
                    // Page 0 uses the code passed to SendAndReceive; each later page needs a fresh
                    // one, and MaxIndex in the prompt is the totalCount from the previous
                    // response.
                    if (pageIndex != 0)
                    {
                        FormDGPass formDGPass = new FormDGPass("Recieved count of records [" + MaxIndex + "] is out of limit [" + limit + "]!\nჩანაწერების რაოდენობა [" + MaxIndex + "] აჭარბებს დასაშვებ ზღვარს [" + limit + "]!" +
                            "\n\nDownload next page [" + (pageIndex + 1) + "] needs new DGPass." + "\nმომდევნო მე-[" + (pageIndex + 1) + "] გვერდის ჩამოსატვირთად მიუთითეთ ახალი დიჯიპასი.");
                        formDGPass.ShowDialog();
                        // Cancelling leaves the loop with the rows fetched so far, and the method
                        // goes on to sort and save them as a normal result.
                        if (formDGPass.DialogResult == DialogResult.OK)
                            myMovementService.secHeader.UsernameToken.Nonce = formDGPass.DGPass;
                        else
                            break;
                    }
                    // pageIndex is 0-based and goes to the service unchanged.
                    filter.pager.pageIndex = pageIndex;
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    BaseQueryResultIo queryResult = myMovementService.GetAccountMovements(filter, out accountMovements);
                    // An empty page stops the loop even if totalCount promised more rows.
                    if (accountMovements.Length == 0)
                        break;
                    indexCount += accountMovements.Length;
                    // totalCount is read again from each response, so the stop test always uses
                    // the latest figure.
                    MaxIndex = queryResult.totalCount;
                    if (h != null)
                    {
                        TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, "გვ/Pg[" + pageIndex + "] მიღებ/Receiv" + "\nზმ/sz[" + filter.pager.pageSize + "][" + queryResult.totalCount + "]");
                        this.OnTBCConnection(tBCConnectionArgs);
                    }

                    int Doc, Debit, Correspond, IndexTag;
                    for (int i = 0; i < accountMovements.Length; i++)
                    {
                        // The new row's index is taken before adding it, so IndexTag points at the
                        // row just appended.
                        IndexTag = DataTableForStatement.Rows.Count;
                        DataTableForStatement.Rows.Add();
                        // The date is stored as yyyy-MM-dd text, so sorting the strings later
                        // gives chronological order.
                        DataTableForStatement.Rows[IndexTag]["Date"] = accountMovements[i].valueDate.ToString("yyyy-MM-dd");
                        DataTableForStatement.Rows[IndexTag]["Doc"] = accountMovements[i].documentNumber;
                        DataTableForStatement.Rows[IndexTag]["DebitAmount"] = accountMovements[i].debitCredit == 0 ? "0.00" : accountMovements[i].amount.ToString();
                        DataTableForStatement.Rows[IndexTag]["CreditAmount"] = accountMovements[i].debitCredit != 0 ? "0.00" : accountMovements[i].amount.ToString();

                        // debitCredit 1 is a credit and fills the Sender fields; any other value
                        // is a debit and fills the Receiver fields, and the unused side's amount
                        // is "0.00".
                        if (accountMovements[i].debitCredit == 1) //credit
                        {
                            DataTableForStatement.Rows[IndexTag]["DebitAmount"] = "0.00";
                            // Formatted with two decimals in the current culture, so 1234.5
                            // becomes "1234.50".
                            DataTableForStatement.Rows[IndexTag]["CreditAmount"] = accountMovements[i].amount.amount.ToString("0.00");
                            DataTableForStatement.Rows[IndexTag]["Sender"] = accountMovements[i].partnerName;
                            DataTableForStatement.Rows[IndexTag]["SenderCode"] = accountMovements[i].partnerTaxCode;
                            DataTableForStatement.Rows[IndexTag]["SenderBankeCode"] = accountMovements[i].partnerBankCode;
                        }
                        else //debit
                        {
                            DataTableForStatement.Rows[IndexTag]["DebitAmount"] = accountMovements[i].amount.amount.ToString("0.00");
                            DataTableForStatement.Rows[IndexTag]["CreditAmount"] = "0.00";
                            DataTableForStatement.Rows[IndexTag]["Receiver"] = accountMovements[i].partnerName;
                            DataTableForStatement.Rows[IndexTag]["ReceiverCode"] = accountMovements[i].partnerTaxCode;
                            DataTableForStatement.Rows[IndexTag]["ReceiverBankeCode"] = accountMovements[i].partnerBankCode;
                        }
                        // CorAccount and Comment are filled for both directions.
                        DataTableForStatement.Rows[IndexTag]["CorAccount"] = accountMovements[i].partnerAccountNumber;
                        DataTableForStatement.Rows[IndexTag]["Comment"] = accountMovements[i].description;
                        // A null externalPaymentId throws on ToString and is swallowed, leaving ID
                        // as DBNull for that row.
                        try { DataTableForStatement.Rows[IndexTag]["ID"] = accountMovements[i].externalPaymentId.ToString(); } catch { }
                    }
                    // indexCount counts rows received across all pages, so this ends the loop once
                    // every promised row has arrived.
                    if (indexCount >= queryResult.totalCount)
                        break; //Out of "while (pageIndex>=0)
                    pageIndex++;
                }
                // The sort setting is read from the registry, defaults to "True", and is created
                // if missing; any value other than true in any letter case skips sorting.
                string SortByDate = GetRegistry("GarvaRix_SortByDate", "True", true);
                if (SortByDate.ToUpper() == "TRUE")//else nothing
                {
                    // Rows sort by date text, then by ID, so movements sharing a date keep their
                    // payment IDs grouped; rows with a DBNull ID sort before those with one.
                    DataTableForStatement.DefaultView.Sort = "Date,ID";
                    // The sorted copy replaces only this method's parameter, so the XML file gets
                    // sorted rows while the caller's table keeps arrival order.
                    DataTableForStatement = DataTableForStatement.DefaultView.ToTable();
                }
            }
            catch (Exception ex)
            {
                // Any failure during download, including one from the service or the sort, raises
                // one code-1 event and returns without writing a file or reporting OK.
                if (h != null)
                {
                    TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, ex.Message);
                    this.OnTBCConnection(tBCConnectionArgs);
                }
                return;
            }

            try
            {
                // Both tables go into one new DataSet, the balance table first, so the XML holds
                // balances before movements.
                DataSet DorvotroBank_DataSet = new DataSet();
                DorvotroBank_DataSet.Tables.Add(DataTableForAccountBalance);
                DorvotroBank_DataSet.Tables.Add(DataTableForStatement);
                // WriteSchema embeds the table schema in the file so column types are kept when it
                // is read back.
                DorvotroBank_DataSet.WriteXml(FilePath + "\\DorvotroBankResult.xml", XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                if (h != null)
                {
                    // The error text includes FilePath, so a bad or missing folder is visible in
                    // the message.
                    TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(1, "\r\n" + ex.Message + "\r\nFilePath = " + FilePath);
                    this.OnTBCConnection(tBCConnectionArgs);
                }
                return;
            }

            // Reported only after the file has been written.
            if (h != null)
            {
                TBCConnectionArgs tBCConnectionArgs = new TBCConnectionArgs(0, "ResultCode:OK");
                this.OnTBCConnection(tBCConnectionArgs);
            }
        }
        #endregion

        /// <summary>
        /// Adds one result row; Index is the source row index, ResultCode is "" for success, "1"
        /// for a send failure and "2" for a bad document number or amount.
        /// </summary>
        private void FillErrorDT(int Index, string ResultCode, string ResultDescription)
        {
            // The columns are created on the first call only; the shown code never removes them.
            if (ErrorDT.Columns.Count == 0)
            {
                ErrorDT.Columns.Add("Index", typeof(int));
                ErrorDT.Columns.Add("ResultCode", typeof(string));
                // The column name includes a trailing space, so anything reading this column must
                // use the same name.
                ErrorDT.Columns.Add("Error ", typeof(string));
            }
            ErrorDT.Rows.Add(Index, ResultCode, ResultDescription);
        }


        /// <summary>
        /// Parses the row's Amount into money, or records error code "2" for the row and returns
        /// false.
        /// </summary>
        private bool ParseAmount(DataTable PaymentDataTable, int index, MoneyIo money)
        {
            try
            {
                money.amount = Decimal.Parse(PaymentDataTable.Rows[index]["Amount"].ToString());
                return true;
            }
            catch (Exception ex)
            {
                FillErrorDT(index, "2", "შეცდომა თანხაში (უნდა იყოს ციფრული) Error in amount (Must be numeric):" + PaymentDataTable.Rows[index]["Amount"].ToString() + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses reflection on the object's runtime type, so properties declared on the derived
        /// order class are covered as well as the base ones.
        /// </summary>
        private static void NullsToEmptyString<T>(T instance)
        {
            Type type = instance.GetType();
            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // GetProperty with typeof(string) returns null for properties whose type is not
                // string, so only string properties are changed.
                PropertyInfo property = type.GetProperty(propertyInfo.Name, typeof(string));
                if (property != null)
                {
                    string value = (string)property.GetValue(instance);
                    if (value == null)
                    {
                        // Only null values are replaced; strings that already have text, including
                        // empty ones, stay as they are.
                        property.SetValue(instance, "");
                    }
                }
            }
        }


        /// <summary>
        /// Set at each SendAndReceive call and read during dispatch.
        /// </summary>
        private DataSet DataSetForImport;

        /// <summary>
        /// Filled by the Do* builders at the index of their row; Payment creates a new array on
        /// each call.
        /// </summary>
        private PaymentOrderIo[] paymentOrders;

        /// <summary>
        /// Reads a string value under a fixed key in HKEY_CURRENT_USER, and falls back to
        /// DefaultValue when the value is absent.
        /// </summary>
        public string GetRegistry(string ValueName, string DefaultValue = "", bool CreateIfNotExists = false)//"" = if null return empty string
        {
            string Registry;
            // Passing null as the default makes a missing value, or a missing key, come back as
            // null, which sends control to the fallback branch.
            Registry = (string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\DorvotroAccounting", ValueName, null);
            if (Registry == null)
            {
                Registry = DefaultValue;
                // Writing the default creates the key if needed, so a later call finds a stored
                // value and skips this branch.
                if (CreateIfNotExists)
                    Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\DorvotroAccounting", ValueName, DefaultValue);
            }
            return Registry;
        }
    }
}
