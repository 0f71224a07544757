namespace ralbeVia.Utils.ActivationService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://update.vendor.example/", ConfigurationName="ActivationService.ActivationServiceSoap")]
    public interface ActivationServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://update.vendor.example/ActivateLisenceKey", ReplyAction="*")]
        ActivateLisenceKeyResponse ActivateLisenceKey(ActivateLisenceKeyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://update.vendor.example/ActivateLisenceKey", ReplyAction="*")]
        System.IAsyncResult BeginActivateLisenceKey(ActivateLisenceKeyRequest request, System.AsyncCallback callback, object asyncState);
        
        ActivateLisenceKeyResponse EndActivateLisenceKey(System.IAsyncResult result);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ActivateLisenceKeyRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ActivateLisenceKey", Namespace="http://update.vendor.example/", Order=0)]
        public ActivateLisenceKeyRequestBody Body;
        
        public ActivateLisenceKeyRequest() {
        }
        
        public ActivateLisenceKeyRequest(ActivateLisenceKeyRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://update.vendor.example/")]
    public partial class ActivateLisenceKeyRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string EMail;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string cryptedActivationToken;
        
        public ActivateLisenceKeyRequestBody() {
        }
        
        public ActivateLisenceKeyRequestBody(string pin, string EMail, string cryptedActivationToken) {
            this.pin = pin;
            this.EMail = EMail;
            this.cryptedActivationToken = cryptedActivationToken;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ActivateLisenceKeyResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ActivateLisenceKeyResponse", Namespace="http://update.vendor.example/", Order=0)]
        public ActivateLisenceKeyResponseBody Body;
        
        public ActivateLisenceKeyResponse() {
        }
        
        public ActivateLisenceKeyResponse(ActivateLisenceKeyResponseBody Body) {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://update.vendor.example/")]
    public partial class ActivateLisenceKeyResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string ActivateLisenceKeyResult;
        
        public ActivateLisenceKeyResponseBody() {
        }
        
        public ActivateLisenceKeyResponseBody(string ActivateLisenceKeyResult) {
            this.ActivateLisenceKeyResult = ActivateLisenceKeyResult;
        }
    }


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ActivationServiceSoapClient : System.ServiceModel.ClientBase<ActivationServiceSoap>, ActivationServiceSoap {
        
        private System.ServiceModel.ClientBase<ActivationServiceSoap>.BeginOperationDelegate onBeginActivateLisenceKeyDelegate;
        
        private System.ServiceModel.ClientBase<ActivationServiceSoap>.EndOperationDelegate onEndActivateLisenceKeyDelegate;
        
        private System.Threading.SendOrPostCallback onActivateLisenceKeyCompletedDelegate;

        public ActivationServiceSoapClient() {
        }
        
        public ActivationServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ActivationServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ActivationServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ActivationServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<ActivateLisenceKeyCompletedEventArgs> ActivateLisenceKeyCompleted;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ActivateLisenceKeyResponse ActivationServiceSoap.ActivateLisenceKey(ActivateLisenceKeyRequest request) {
            return base.Channel.ActivateLisenceKey(request);
        }
        
        public string ActivateLisenceKey(string pin, string EMail, string cryptedActivationToken) {
            ActivateLisenceKeyRequest inValue = new ActivateLisenceKeyRequest();
            inValue.Body = new ActivateLisenceKeyRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.EMail = EMail;
            inValue.Body.cryptedActivationToken = cryptedActivationToken;
            ActivateLisenceKeyResponse retVal = ((ActivationServiceSoap)(this)).ActivateLisenceKey(inValue);
            return retVal.Body.ActivateLisenceKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ActivationServiceSoap.BeginActivateLisenceKey(ActivateLisenceKeyRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginActivateLisenceKey(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginActivateLisenceKey(string pin, string EMail, string cryptedActivationToken, System.AsyncCallback callback, object asyncState) {
            ActivateLisenceKeyRequest inValue = new ActivateLisenceKeyRequest();
            inValue.Body = new ActivateLisenceKeyRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.EMail = EMail;
            inValue.Body.cryptedActivationToken = cryptedActivationToken;
            return ((ActivationServiceSoap)(this)).BeginActivateLisenceKey(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ActivateLisenceKeyResponse ActivationServiceSoap.EndActivateLisenceKey(System.IAsyncResult result) {
            return base.Channel.EndActivateLisenceKey(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndActivateLisenceKey(System.IAsyncResult result) {
            ActivateLisenceKeyResponse retVal = ((ActivationServiceSoap)(this)).EndActivateLisenceKey(result);
            return retVal.Body.ActivateLisenceKeyResult;
        }
        
        private System.IAsyncResult OnBeginActivateLisenceKey(object[] inValues, System.AsyncCallback callback, object asyncState) {
			string pin = ((string) (inValues[0]));
			string EMail = ((string) (inValues[1]));
			string cryptedActivationToken = ((string) (inValues[2]));
            return this.BeginActivateLisenceKey(pin, EMail, cryptedActivationToken, callback, asyncState);
        }
        
        private object[] OnEndActivateLisenceKey(System.IAsyncResult result) {
            string retVal = this.EndActivateLisenceKey(result);
            return new object[] {
                    retVal};
        }
        
        private void OnActivateLisenceKeyCompleted(object state) {
            if ((this.ActivateLisenceKeyCompleted != null)) {
                System.ServiceModel.ClientBase<ActivationServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ActivationServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.ActivateLisenceKeyCompleted(this, new ActivateLisenceKeyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ActivateLisenceKeyAsync(string pin, string EMail, string cryptedActivationToken) {
            this.ActivateLisenceKeyAsync(pin, EMail, cryptedActivationToken, null);
        }

        public void ActivateLisenceKeyAsync(string pin, string EMail, string cryptedActivationToken, object userState) {
            if ((this.onBeginActivateLisenceKeyDelegate == null)) {
                this.onBeginActivateLisenceKeyDelegate = new System.ServiceModel.ClientBase<ActivationServiceSoap>.BeginOperationDelegate(this.OnBeginActivateLisenceKey);
            }
            if ((this.onEndActivateLisenceKeyDelegate == null)) {
                this.onEndActivateLisenceKeyDelegate = new System.ServiceModel.ClientBase<ActivationServiceSoap>.EndOperationDelegate(this.OnEndActivateLisenceKey);
            }
            if ((this.onActivateLisenceKeyCompletedDelegate == null)) {
                this.onActivateLisenceKeyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnActivateLisenceKeyCompleted);
            }
            base.InvokeAsync(this.onBeginActivateLisenceKeyDelegate, new object[] {
                        pin,
                        EMail,
                        cryptedActivationToken}, this.onEndActivateLisenceKeyDelegate, this.onActivateLisenceKeyCompletedDelegate, userState);
        }
    }
}
