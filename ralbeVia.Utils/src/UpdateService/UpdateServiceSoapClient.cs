/*
 * A WCF client for a SOAP update service with three operations. Each operation takes the same six
 * inputs and returns an UpdateInfo. Each has a hidden explicit interface method that sends a
 * wrapped request message over the channel managed by ClientBase. A public method packs the six
 * arguments into that message's body and unwraps the result from the response body. The
 * constructors only pass an endpoint configuration name, an address or a binding on to ClientBase.
 */
namespace ralbeVia.Utils.UpdateService {
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members instead of into them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class UpdateServiceSoapClient : System.ServiceModel.ClientBase<UpdateServiceSoap>, UpdateServiceSoap {
        /// <summary>
        /// Takes the endpoint for this contract from the application configuration; ClientBase
        /// throws if there is none, or more than one.
        /// </summary>
        public UpdateServiceSoapClient() {
        }
        
        public UpdateServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Uses the named configuration endpoint but sends to remoteAddress instead of its
        /// configured address.
        /// </summary>
        public UpdateServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public UpdateServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Needs no configuration file, because the binding and address are given in code.
        /// </summary>
        public UpdateServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this message-level form from IntelliSense, so callers
        /// normally use the public overload below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateService.GetUpdateInfoResponse UpdateService.UpdateServiceSoap.GetUpdateInfo(UpdateService.GetUpdateInfoRequest request) {
            return base.Channel.GetUpdateInfo(request);
        }
        
        /// <summary>
        /// The cast to the interface is needed to reach the explicit implementation above. A fault
        /// or communication failure surfaces as an exception from this call.
        /// </summary>
        public UpdateService.UpdateInfo GetUpdateInfo(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid) {
            UpdateService.GetUpdateInfoRequest inValue = new UpdateService.GetUpdateInfoRequest();
            inValue.Body = new UpdateService.GetUpdateInfoRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.productName = productName;
            inValue.Body.currentVersion = currentVersion;
            inValue.Body.getNewest = getNewest;
            inValue.Body.getLastFree = getLastFree;
            inValue.Body.activationUid = activationUid;
            UpdateService.GetUpdateInfoResponse retVal = ((UpdateService.UpdateServiceSoap)(this)).GetUpdateInfo(inValue);
            return retVal.Body.GetUpdateInfoResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateService.GetUpdateInfoForDebugResponse UpdateService.UpdateServiceSoap.GetUpdateInfoForDebug(UpdateService.GetUpdateInfoForDebugRequest request) {
            return base.Channel.GetUpdateInfoForDebug(request);
        }
        
        /// <summary>
        /// Same shape as GetUpdateInfo but with its own request and response types, so the service
        /// receives a different operation.
        /// </summary>
        public UpdateService.UpdateInfo GetUpdateInfoForDebug(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid) {
            UpdateService.GetUpdateInfoForDebugRequest inValue = new UpdateService.GetUpdateInfoForDebugRequest();
            inValue.Body = new UpdateService.GetUpdateInfoForDebugRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.productName = productName;
            inValue.Body.currentVersion = currentVersion;
            inValue.Body.getNewest = getNewest;
            inValue.Body.getLastFree = getLastFree;
            inValue.Body.activationUid = activationUid;
            UpdateService.GetUpdateInfoForDebugResponse retVal = ((UpdateService.UpdateServiceSoap)(this)).GetUpdateInfoForDebug(inValue);
            return retVal.Body.GetUpdateInfoForDebugResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateService.GetUpdateInfoForBetaTesterResponse UpdateService.UpdateServiceSoap.GetUpdateInfoForBetaTester(UpdateService.GetUpdateInfoForBetaTesterRequest request) {
            return base.Channel.GetUpdateInfoForBetaTester(request);
        }
        
        /// <summary>
        /// Same shape again, for the beta tester operation.
        /// </summary>
        public UpdateService.UpdateInfo GetUpdateInfoForBetaTester(string pin, string productName, string currentVersion, bool getNewest, bool getLastFree, string activationUid) {
            UpdateService.GetUpdateInfoForBetaTesterRequest inValue = new UpdateService.GetUpdateInfoForBetaTesterRequest();
            inValue.Body = new UpdateService.GetUpdateInfoForBetaTesterRequestBody();
            inValue.Body.pin = pin;
            inValue.Body.productName = productName;
            inValue.Body.currentVersion = currentVersion;
            inValue.Body.getNewest = getNewest;
            inValue.Body.getLastFree = getLastFree;
            inValue.Body.activationUid = activationUid;
            UpdateService.GetUpdateInfoForBetaTesterResponse retVal = ((UpdateService.UpdateServiceSoap)(this)).GetUpdateInfoForBetaTester(inValue);
            return retVal.Body.GetUpdateInfoForBetaTesterResult;
        }
    }
}
