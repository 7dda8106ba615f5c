/*
 * Client proxy of the bank's movement web service: reads an account's movements one page at a
 * time and changes the user's password, with the WS-Security UsernameToken header in secHeader.
 */
namespace GarvaRix.MovementService
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using GarvaRix.PaymentService;

    /// <summary>
    /// Each call sends secHeader, which must be filled in with a UsernameToken before the first
    /// call, and goes to whatever Url the caller sets.
    /// </summary>
    [WebServiceBinding(Name = "MovementServiceBinding", Namespace = MovementService.Ns)]
    public class MovementService : SoapHttpClientProtocol
    {
        /// <summary>
        /// Serves as the binding namespace, the request and response namespaces, and the prefix of
        /// each SOAPAction.
        /// </summary>
        public const string Ns = "http://www.mygemini.com/schemas/mygemini";

        public Security secHeader;

        /// <summary>
        /// Returns one page per call, chosen by the filter's pager. Invoke returns the return value
        /// first and the out parameters after it, hence results[0] and results[1]. The result's
        /// totalCount, compared with pageSize, tells how many calls cover the account: pageSize 2
        /// with totalCount 3 needs two calls.
        /// </summary>
        [SoapHeader("secHeader")]
        [SoapDocumentMethod(Ns + "/GetAccountMovements", RequestNamespace = Ns, ResponseNamespace = Ns)]
        [return: XmlElement("result")]
        public BaseQueryResultIo GetAccountMovements(AccountMovementFilterIo accountMovementFilterIo, [XmlElement("accountMovement")] out AccountMovementDetailIo[] accountMovement)
        {
            object[] results = this.Invoke("GetAccountMovements", new object[] { accountMovementFilterIo });
            accountMovement = (AccountMovementDetailIo[])results[1];
            return (BaseQueryResultIo)results[0];
        }

        /// <summary>
        /// Has no return value, so a refused change reaches the caller only as an exception from
        /// Invoke.
        /// </summary>
        [SoapHeader("secHeader")]
        [SoapDocumentMethod(Ns + "/ChangePassword", RequestNamespace = Ns, ResponseNamespace = Ns)]
        public void ChangePassword(string newPassword)
        {
            this.Invoke("ChangePassword", new object[] { newPassword });
        }
    }

    /// <summary>
    /// Security and UsernameToken resolve to this namespace's types despite the using of
    /// GarvaRix.PaymentService, because the enclosing namespace wins over using directives.
    /// MoneyIo, which has no local counterpart, comes from PaymentService.
    /// </summary>
    [XmlRoot(Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
    public class Security : SoapHeader
    {
        public UsernameToken UsernameToken;
    }

    [XmlType(Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
    public class UsernameToken
    {
        /// <summary>
        /// All three values are sent as plain strings exactly as the caller set them.
        /// </summary>
        public string Username;
        public string Password;
        public string Nonce;
    }

    [XmlType(Namespace = MovementService.Ns)]
    public class BasePagerIo
    {
        public int pageSize { get; set; }
        public int pageIndex { get; set; }
    }

    [XmlType(Namespace = MovementService.Ns)]
    public class AccountMovementFilterIo
    {
        public BasePagerIo pager { get; set; }
        public string accountNumber { get; set; }
        public string accountCurrencyCode { get; set; }
        /// <summary>
        /// XmlSerializer writes periodFrom only when periodFromSpecified is true. With the default
        /// false, no start date is sent, and the same rule applies to periodTo.
        /// </summary>
        public DateTime periodFrom { get; set; }
        [XmlIgnore]
        public bool periodFromSpecified { get; set; }
        public DateTime periodTo { get; set; }
        [XmlIgnore]
        public bool periodToSpecified { get; set; }
    }

    [XmlType(Namespace = MovementService.Ns)]
    public class AccountMovementDetailIo
    {
        /// <summary>
        /// amount reuses PaymentService.MoneyIo, so movements and payment orders share one money
        /// shape.
        /// </summary>
        public DateTime valueDate { get; set; }
        public string documentNumber { get; set; }
        public MoneyIo amount { get; set; }
        public int debitCredit { get; set; }
        public string partnerName { get; set; }
        public string partnerTaxCode { get; set; }
        public string partnerBankCode { get; set; }
        public string partnerAccountNumber { get; set; }
        public string description { get; set; }
        public string externalPaymentId { get; set; }
    }

    [XmlType(Namespace = MovementService.Ns)]
    public class BaseQueryResultIo
    {
        public int totalCount { get; set; }
    }
}
