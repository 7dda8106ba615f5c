/*
 * Client proxy of the bank's payment web service: sends single payment orders or one batch of them
 * as SOAP with the WS-Security UsernameToken header held in secHeader.
 */
namespace GarvaRix.PaymentService
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// The proxy has two operations, ImportSinglePaymentOrders and ImportBatchPaymentOrder. Both
    /// send secHeader, so it must be set before either call.
    /// </summary>
    [WebServiceBinding(Name = "PaymentServiceBinding", Namespace = PaymentService.Ns)]
    public class PaymentService : SoapHttpClientProtocol
    {
        public const string Ns = "http://www.mygemini.com/schemas/mygemini";

        public Security secHeader;

        /// <summary>
        /// Each order is written as its own singlePaymentOrder element with its subtype's xsi:type.
        /// The results come back as repeated result elements, and each carries the position of the
        /// order it answers.
        /// </summary>
        [SoapHeader("secHeader")]
        [SoapDocumentMethod(Ns + "/ImportSinglePaymentOrders", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlElement("result")]
        public PaymentOrderResultIo[] ImportSinglePaymentOrders([XmlElement("singlePaymentOrder")] PaymentOrderIo[] singlePaymentOrder)
        {
            object[] results = this.Invoke("ImportSinglePaymentOrders", new object[] { singlePaymentOrder });
            return (PaymentOrderResultIo[])results[0];
        }

        /// <summary>
        /// Sends the whole batch in one request and gets back one response whose status covers the
        /// batch as a whole.
        /// </summary>
        [SoapHeader("secHeader")]
        [SoapDocumentMethod(Ns + "/ImportBatchPaymentOrder", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlElement("result")]
        public ImportBatchPaymentOrderResponseIo ImportBatchPaymentOrder(ImportBatchPaymentOrderRequestIo batchPaymentOrder)
        {
            object[] results = this.Invoke("ImportBatchPaymentOrder", new object[] { batchPaymentOrder });
            return (ImportBatchPaymentOrderResponseIo)results[0];
        }
    }

    /// <summary>
    /// Same shape as the movement service's header, but a separate type, so each proxy serializes
    /// its own.
    /// </summary>
    [XmlRoot(Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
    public class Security : SoapHeader
    {
        public UsernameToken UsernameToken;
    }

    [XmlType(Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
    public class UsernameToken
    {
        public string Username;
        public string Password;
        public string Nonce;
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class AccountIdentificationIo
    {
        public string accountNumber { get; set; }
        public string accountCurrencyCode { get; set; }
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class MoneyIo
    {
        /// <summary>
        /// decimal keeps amounts such as 12.50 exact, where binary floating point would round them.
        /// </summary>
        public decimal amount { get; set; }
        public string currency { get; set; }
    }

    /// <summary>
    /// Each kind of order goes out with its own xsi:type, so the service can tell them apart.
    /// </summary>
    [XmlType(Namespace = PaymentService.Ns)]
    [XmlInclude(typeof(TreasuryTransferPaymentOrderIo))]
    [XmlInclude(typeof(TransferWithinBankPaymentOrderIo))]
    [XmlInclude(typeof(TransferToOtherBankNationalCurrencyPaymentOrderIo))]
    [XmlInclude(typeof(TransferToOtherBankForeignCurrencyPaymentOrderIo))]
    [XmlInclude(typeof(TransferToOwnAccountPaymentOrderIo))]
    public class PaymentOrderIo
    {
        /// <summary>
        /// position is echoed back in PaymentOrderResultIo, which is how a result is matched to its
        /// order.
        /// </summary>
        public int position { get; set; }
        /// <summary>
        /// documentNumber is an int and is written only when documentNumberSpecified is true. Left
        /// false, the element is left out rather than sent as 0.
        /// </summary>
        public int documentNumber { get; set; }
        [XmlIgnore]
        public bool documentNumberSpecified { get; set; }
        public AccountIdentificationIo debitAccount { get; set; }
        public AccountIdentificationIo creditAccount { get; set; }
        public MoneyIo amount { get; set; }
        public string description { get; set; }
        public string additionalDescription { get; set; }
    }

    /// <summary>
    /// Adds the treasury code and the taxpayer's code and name to the common order fields.
    /// </summary>
    [XmlType(Namespace = PaymentService.Ns)]
    public class TreasuryTransferPaymentOrderIo : PaymentOrderIo
    {
        public string treasuryCode { get; set; }
        public string taxpayerCode { get; set; }
        public string taxpayerName { get; set; }
    }

    /// <summary>
    /// Carries the same two fields as the other-bank national-currency order. Only the xsi:type
    /// tells these two kinds apart on the wire.
    /// </summary>
    [XmlType(Namespace = PaymentService.Ns)]
    public class TransferWithinBankPaymentOrderIo : PaymentOrderIo
    {
        public string beneficiaryName { get; set; }
        public string beneficiaryTaxCode { get; set; }
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class TransferToOtherBankNationalCurrencyPaymentOrderIo : PaymentOrderIo
    {
        public string beneficiaryName { get; set; }
        public string beneficiaryTaxCode { get; set; }
    }

    /// <summary>
    /// Foreign-currency orders are the only kind here that carry the beneficiary's address and
    /// bank, an intermediary bank and chargeDetails.
    /// </summary>
    [XmlType(Namespace = PaymentService.Ns)]
    public class TransferToOtherBankForeignCurrencyPaymentOrderIo : PaymentOrderIo
    {
        public string beneficiaryName { get; set; }
        public string beneficiaryAddress { get; set; }
        public string beneficiaryBankCode { get; set; }
        public string beneficiaryBankName { get; set; }
        public string intermediaryBankCode { get; set; }
        public string intermediaryBankName { get; set; }
        public string chargeDetails { get; set; }
    }

    /// <summary>
    /// Adds no fields. The type exists so an own-account transfer goes out with its own xsi:type.
    /// </summary>
    [XmlType(Namespace = PaymentService.Ns)]
    public class TransferToOwnAccountPaymentOrderIo : PaymentOrderIo
    {
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class PaymentOrderResultIo
    {
        /// <summary>
        /// resultCode is a string, and this proxy does not interpret it.
        /// </summary>
        public int position { get; set; }
        public string resultCode { get; set; }
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class ImportBatchPaymentOrderRequestIo
    {
        /// <summary>
        /// The debit account is given once for the whole batch.
        /// </summary>
        public string batchName { get; set; }
        public AccountIdentificationIo debitAccountIdentification { get; set; }
        /// <summary>
        /// With XmlElement on the array, the orders are written as repeated paymentOrder elements
        /// with no wrapping element.
        /// </summary>
        [XmlElement("paymentOrder")]
        public PaymentOrderIo[] paymentOrder { get; set; }
    }

    [XmlType(Namespace = PaymentService.Ns)]
    public class ImportBatchPaymentOrderResponseIo
    {
        public string status { get; set; }
    }
}
