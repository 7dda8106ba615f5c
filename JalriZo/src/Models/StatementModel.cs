/*
 * Maps an XML statement to objects for XmlSerializer. The PMTTRN root holds a transaction ID and a
 * PMT element, which holds one ACCOUNT_INFO_0 block and any number of PMTINFO entries. Properties
 * without attributes bind to child elements of the same name, so renaming one changes the XML it
 * expects. The names are unqualified, which matches replies after Service strips their namespaces.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JalriZo.Models
{
    [XmlRoot(ElementName = "PMTTRN")]
    public class StatementModel
    {
        [XmlElement(ElementName = "TRNUID")]
        public string TRNUID { get; set; }

        [XmlElement(ElementName = "PMT")]
        public PMT PMT { get; set; }
    }

    /// <summary>
    /// ამონაწერის გამოძახება
    /// </summary>
    [XmlRoot(ElementName = "PMT")]
    public class PMT
    {
        [XmlElement(ElementName = "ACCOUNT_INFO_0")]
        public ACCOUNT_INFO_0 ACCOUNT_INFO_0 { get; set; }

        /// <summary>
        /// Every PMTINFO element directly under PMT is added to this list. The XmlRoot on PMTINFO1
        /// only applies when that type is a document root, so here the element name comes from this
        /// attribute.
        /// </summary>
        [XmlElement(ElementName = "PMTINFO")]
        public List<PMTINFO1> PMTINFO { get; set; }
    }

    [XmlRoot(ElementName = "PMTINFO")]
    public class PMTINFO1
    {
        public string PMTTYPE { get; set; }
        /// <summary>
        /// Nullable numbers stay null when their element is absent, rather than becoming zero.
        /// </summary>
        public int? ID { get; set; }
        /// <summary>
        /// A present date must parse as xs:dateTime or deserialization throws. An absent one leaves
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DOC_DATE { get; set; }
        public string CCY { get; set; }
        public Decimal? AMOUNT { get; set; }
        public string DESCRIP { get; set; }
        public int? OP_NUM { get; set; }
        public Decimal? AMOUNT_EQU { get; set; }
        public string DOC_NUM { get; set; }
        public DateTime DOC_DATE_IN_DOC { get; set; }
        public string OP_CODE { get; set; }
        public string DEBIT { get; set; }
        public string DEBIT_NAME { get; set; }
        public string CREDIT { get; set; }
        public string CREDIT_NAME { get; set; }
        public string SENDER_ACC { get; set; }
        public string SENDER_ACC_NAME { get; set; }
        public string SENDER_BANK_CODE { get; set; }
        public string SENDER_BANK_NAME { get; set; }
        public string RECEIVER_ACC { get; set; }
        public string RECEIVER_ACC_NAME { get; set; }
        public string RECEIVER_BANK_CODE { get; set; }
        public string RECEIVER_BANK_NAME { get; set; }
        public string INTERMED_BANK_CODE { get; set; }
        public string INTERMED_BANK_NAME { get; set; }
        public string SENDER_TAX_CODE { get; set; }
        public string RECEIVER_TAX_CODE { get; set; }
        public string FULL_NAME { get; set; }
        public string REC_STATE { get; set; }
        public string PARENT_REC_ID { get; set; }
    }

    [XmlRoot(ElementName = "ACCOUNT_INFO_0")]
    public class ACCOUNT_INFO_0
    {
        /// <summary>
        /// Balances, turnovers and dates are kept as raw strings, so no number or date parsing
        /// happens on read.
        /// </summary>
        public string ACCOUNT { get; set; }
        public string CCY { get; set; }
        public string START_DATE { get; set; }
        public string END_DATE { get; set; }
        public string START_BALANCE { get; set; }
        public string TURN_DEBIT { get; set; }
        public string TURN_CREDIT { get; set; }
        public string END_BALANCE { get; set; }
    }
}
