namespace ralbeVia.Utils.UpdateService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUpdateInfoRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUpdateInfo", Namespace="http://update.vendor.example/", Order=0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoRequestBody Body;
        
        public GetUpdateInfoRequest() {
        }
        
        public GetUpdateInfoRequest(ralbeVia.Utils.UpdateService.GetUpdateInfoRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://update.vendor.example/")]
    public partial class GetUpdateInfoRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string productName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string currentVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool getNewest;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool getLastFree;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string activationUid;
        
        public GetUpdateInfoRequestBody() {
        }
        
        public GetUpdateInfoRequestBody(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid) {
            this.pin = pin;
            this.productName = productName;
            this.currentVersion = currentVersion;
            this.getNewest = getNewest;
            this.getLastFree = getLastFree;
            this.activationUid = activationUid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetUpdateInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUpdateInfoResponse", Namespace="http://update.vendor.example/", Order=0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoResponseBody Body;
        
        public GetUpdateInfoResponse() {
        }
        
        public GetUpdateInfoResponse(ralbeVia.Utils.UpdateService.GetUpdateInfoResponseBody Body) {
            this.Body = Body;
        }
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://update.vendor.example/")]
    public partial class GetUpdateInfoResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public UpdateInfo GetUpdateInfoResult;
        
        public GetUpdateInfoResponseBody() {
        }
        
        public GetUpdateInfoResponseBody(UpdateInfo GetUpdateInfoResult) {
            this.GetUpdateInfoResult = GetUpdateInfoResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetUpdateInfoForDebugRequest
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GetUpdateInfoForDebug", Namespace = "http://update.vendor.example/", Order = 0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoForDebugRequestBody Body;

        public GetUpdateInfoForDebugRequest()
        {
        }

        public GetUpdateInfoForDebugRequest(ralbeVia.Utils.UpdateService.GetUpdateInfoForDebugRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://update.vendor.example/")]
    public partial class GetUpdateInfoForDebugRequestBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string pin;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 1)]
        public string productName;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 2)]
        public string currentVersion;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public bool getNewest;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool getLastFree;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 5)]
        public string activationUid;

        public GetUpdateInfoForDebugRequestBody()
        {
        }

        public GetUpdateInfoForDebugRequestBody(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid)
        {
            this.pin = pin;
            this.productName = productName;
            this.currentVersion = currentVersion;
            this.getNewest = getNewest;
            this.getLastFree = getLastFree;
            this.activationUid = activationUid;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetUpdateInfoForDebugResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GetUpdateInfoForDebugResponse", Namespace = "http://update.vendor.example/", Order = 0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoForDebugResponseBody Body;

        public GetUpdateInfoForDebugResponse()
        {
        }

        public GetUpdateInfoForDebugResponse(ralbeVia.Utils.UpdateService.GetUpdateInfoForDebugResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://update.vendor.example/")]
    public partial class GetUpdateInfoForDebugResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public UpdateInfo GetUpdateInfoForDebugResult;

        public GetUpdateInfoForDebugResponseBody()
        {
        }

        public GetUpdateInfoForDebugResponseBody(UpdateInfo GetUpdateInfoForDebugResult)
        {
            this.GetUpdateInfoForDebugResult = GetUpdateInfoForDebugResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetUpdateInfoForBetaTesterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetUpdateInfoForBetaTester", Namespace="http://update.vendor.example/", Order=0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoForBetaTesterRequestBody Body;
        
        public GetUpdateInfoForBetaTesterRequest() {
        }
        
        public GetUpdateInfoForBetaTesterRequest(ralbeVia.Utils.UpdateService.GetUpdateInfoForBetaTesterRequestBody Body) {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://update.vendor.example/")]
    public partial class GetUpdateInfoForBetaTesterRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string pin;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string productName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string currentVersion;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool getNewest;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool getLastFree;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string activationUid;
        
        public GetUpdateInfoForBetaTesterRequestBody() {
        }
        
        public GetUpdateInfoForBetaTesterRequestBody(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid) {
            this.pin = pin;
            this.productName = productName;
            this.currentVersion = currentVersion;
            this.getNewest = getNewest;
            this.getLastFree = getLastFree;
            this.activationUid = activationUid;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public partial class GetUpdateInfoForBetaTesterResponse
    {

        [System.ServiceModel.MessageBodyMemberAttribute(Name = "GetUpdateInfoForBetaTesterResponse", Namespace = "http://update.vendor.example/", Order = 0)]
        public ralbeVia.Utils.UpdateService.GetUpdateInfoForBetaTesterResponseBody Body;

        public GetUpdateInfoForBetaTesterResponse()
        {
        }

        public GetUpdateInfoForBetaTesterResponse(ralbeVia.Utils.UpdateService.GetUpdateInfoForBetaTesterResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://update.vendor.example/")]
    public partial class GetUpdateInfoForBetaTesterResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public UpdateInfo GetUpdateInfoForBetaTesterResult;

        public GetUpdateInfoForBetaTesterResponseBody()
        {
        }

        public GetUpdateInfoForBetaTesterResponseBody(UpdateInfo GetUpdateInfoForBetaTesterResult)
        {
            this.GetUpdateInfoForBetaTesterResult = GetUpdateInfoForBetaTesterResult;
        }
    }
}
