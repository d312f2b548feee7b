namespace SeldaDor.wsSincroniza {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="wsSincronizaSoap", Namespace="http://tempuri.org/")]
    public partial class wsSincroniza : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public wsSincroniza() {
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/wsRecebeUsuarios", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void wsRecebeUsuarios(System.Data.DataSet ds, int codempresa, string chavecripto) {
            this.Invoke("wsRecebeUsuarios", new object[] {
                        ds,
                        codempresa,
                        chavecripto});
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void wsRecebeUsuariosCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    public delegate void wsRecebeApontamentosCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
