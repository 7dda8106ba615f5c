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
}
