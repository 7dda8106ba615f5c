/*
 * Serializes as a PMTTRNRQ root that holds a TRNUID transaction ID element and a PMTRQ payment
 * request element.
 */
using System.Xml.Serialization;

namespace JalriZo.Models
{
    /// <summary>
    /// ეროვნული ან სხვა საბანკო ოპერაციები 
    /// </summary>
    [XmlRoot("PMTTRNRQ")]
    public class TransferModel
    {
        [XmlElement("TRNUID")]
        public string TRNUID { get; set; }

        [XmlElement("PMTRQ")]
        public PMTRQ PMTRQ { get; set; }
    }
    /// <summary>
    /// One payment: its kind, document number, both accounts, the receiver's name, the amount with
    /// its currency and the purpose, named as in the statement's PMTINFO.
    /// </summary>
    [XmlRoot(ElementName = "PMTRQ")]
    public class PMTRQ
    {
        public string PMTTYPE { get; set; }
        public string DOC_NUM { get; set; }
        public string SENDER_ACC { get; set; }
        public string RECEIVER_ACC { get; set; }
        public string RECEIVER_ACC_NAME { get; set; }
        public decimal AMOUNT { get; set; }
        public string CCY { get; set; }
        public string DESCRIP { get; set; }
    }
}
