using System;

namespace GarvaRix
{
    /// <summary>
    /// TBC event handler delegate
    /// </summary>
    public delegate void TBCConnectionEventHandler(Object sender, TBCConnectionArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    public delegate void ImportSinglePaymentOrdersCompletedEventHandler(object sender, ImportSinglePaymentOrdersCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    public delegate void ImportBatchPaymentOrderCompletedEventHandler(object sender, ImportBatchPaymentOrderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.1")]
    public delegate void GetPaymentOrderStatusCompletedEventHandler(object sender, GetPaymentOrderStatusCompletedEventArgs e);
    /// <summary>
    /// Progress or result of a command: RetCode 0 is a final result, 1 a message to show.
    /// </summary>
    public class TBCConnectionArgs : EventArgs
    {
        public int RetCode;
        public string ErrorDescription;

        public TBCConnectionArgs(int code, string text)
        {
            RetCode = code;
            ErrorDescription = text;
        }
    }

    public class ImportSinglePaymentOrdersCompletedEventArgs : EventArgs { }

    public class ImportBatchPaymentOrderCompletedEventArgs : EventArgs { }

    public class GetPaymentOrderStatusCompletedEventArgs : EventArgs { }
}
