namespace PokerCalculator.ServiceReference1 {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SerialKeySoapClient : System.ServiceModel.ClientBase<PokerCalculator.ServiceReference1.SerialKeySoap>, PokerCalculator.ServiceReference1.SerialKeySoap {
        
        public SerialKeySoapClient() {
        }
        
        public SerialKeySoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SerialKeySoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SerialKeySoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SerialKeySoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        PokerCalculator.ServiceReference1.authenticateResponse PokerCalculator.ServiceReference1.SerialKeySoap.authenticate(PokerCalculator.ServiceReference1.authenticateRequest request) {
            return base.Channel.authenticate(request);
        }

        public int authenticate(string key, string cid, int botid) {
            PokerCalculator.ServiceReference1.authenticateRequest inValue = new PokerCalculator.ServiceReference1.authenticateRequest();
            inValue.Body = new PokerCalculator.ServiceReference1.authenticateRequestBody();
            inValue.Body.key = key;
            inValue.Body.cid = cid;
            inValue.Body.botid = botid;
            PokerCalculator.ServiceReference1.authenticateResponse retVal = ((PokerCalculator.ServiceReference1.SerialKeySoap)(this)).authenticate(inValue);
            return retVal.Body.authenticateResult;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        PokerCalculator.ServiceReference1.isRegisteredResponse PokerCalculator.ServiceReference1.SerialKeySoap.isRegistered(PokerCalculator.ServiceReference1.isRegisteredRequest request) {
            return base.Channel.isRegistered(request);
        }

        public int isRegistered(string key, string cid, int botid) {
            PokerCalculator.ServiceReference1.isRegisteredRequest inValue = new PokerCalculator.ServiceReference1.isRegisteredRequest();
            inValue.Body = new PokerCalculator.ServiceReference1.isRegisteredRequestBody();
            inValue.Body.key = key;
            inValue.Body.cid = cid;
            inValue.Body.botid = botid;
            PokerCalculator.ServiceReference1.isRegisteredResponse retVal = ((PokerCalculator.ServiceReference1.SerialKeySoap)(this)).isRegistered(inValue);
            return retVal.Body.isRegisteredResult;
        }
    }
}
