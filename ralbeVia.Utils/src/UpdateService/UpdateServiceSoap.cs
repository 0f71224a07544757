namespace ralbeVia.Utils.UpdateService
{


    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://update.vendor.example/", ConfigurationName = "UpdateService.UpdateServiceSoap")]
    public interface UpdateServiceSoap
    {

        [System.ServiceModel.OperationContractAttribute(Action = "http://update.vendor.example/GetUpdateInfo", ReplyAction = "*")]
        GetUpdateInfoResponse GetUpdateInfo(GetUpdateInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action = "http://update.vendor.example/GetUpdateInfoForDebug", ReplyAction = "*")]
        GetUpdateInfoForDebugResponse GetUpdateInfoForDebug(GetUpdateInfoForDebugRequest request);
         
        [System.ServiceModel.OperationContractAttribute(Action = "http://update.vendor.example/GetUpdateInfoForBetaTester", ReplyAction = "*")]
        GetUpdateInfoForBetaTesterResponse GetUpdateInfoForBetaTester(GetUpdateInfoForBetaTesterRequest request);
    }

     

}
