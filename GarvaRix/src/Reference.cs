namespace GarvaRix {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.mygemini.com/schemas/mygemini")]
    public class GetPaymentOrderStatusResponseIo {
        private string statusField;
        private PaymentStatusDataIo[] batchPaymentDataField;
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        [System.Xml.Serialization.XmlElementAttribute("batchPaymentData")]
        public PaymentStatusDataIo[] batchPaymentData {
            get {
                return this.batchPaymentDataField;
            }
            set {
                this.batchPaymentDataField = value;
            }
        }
    }

    public class PaymentStatusDataIo { }
}

public class ChangePasswordCompletedEventArgs : System.EventArgs { }

public class GetAccountMovementsCompletedEventArgs : System.EventArgs { }

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
public delegate void ChangePasswordCompletedEventHandler(object sender, ChangePasswordCompletedEventArgs e);

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
public delegate void GetAccountMovementsCompletedEventHandler(object sender, GetAccountMovementsCompletedEventArgs e);
