namespace PokerCalculator.ServiceReference1
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContract(ConfigurationName = "ServiceReference1.SerialKeySoap")]
    public interface SerialKeySoap
    {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/authenticate", ReplyAction = "*")]
        authenticateResponse authenticate(authenticateRequest request);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/isRegistered", ReplyAction = "*")]
        isRegisteredResponse isRegistered(isRegisteredRequest request);
    }
}
