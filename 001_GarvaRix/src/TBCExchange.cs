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
}
