namespace ScoreList.GameServer {
    using System;
    using System.ServiceModel;
    using System.Collections.Generic;
    
    
    [System.ServiceModel.ServiceContractAttribute(Namespace="", ConfigurationName="GameServer.IGameContent")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public interface IGameContent {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:IGameContent/AddAppUser", ReplyAction="urn:IGameContent/AddAppUserResponse")]
        System.IAsyncResult BeginAddAppUser(long userId, System.AsyncCallback callback, object asyncState);
        
        void EndAddAppUser(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:IGameContent/GetTopScores", ReplyAction="urn:IGameContent/GetTopScoresResponse")]
        System.IAsyncResult BeginGetTopScores(int count, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<ScoreList.GameServer.UserScore> EndGetTopScores(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:IGameContent/GetFriendTopScores", ReplyAction="urn:IGameContent/GetFriendTopScoresResponse")]
        System.IAsyncResult BeginGetFriendTopScores(System.Collections.Generic.List<long> Users, long myUserId, System.AsyncCallback callback, object asyncState);
        
        System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails> EndGetFriendTopScores(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:IGameContent/PublishGameScore", ReplyAction="urn:IGameContent/PublishGameScoreResponse")]
        System.IAsyncResult BeginPublishGameScore(long userId, long score, int level, System.AsyncCallback callback, object asyncState);
        
        void EndPublishGameScore(System.IAsyncResult result);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class GameContentClient : System.ServiceModel.ClientBase<ScoreList.GameServer.IGameContent>, ScoreList.GameServer.IGameContent {
        
        private BeginOperationDelegate onBeginAddAppUserDelegate;
        
        private EndOperationDelegate onEndAddAppUserDelegate;
        
        private System.Threading.SendOrPostCallback onAddAppUserCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetTopScoresDelegate;
        
        private EndOperationDelegate onEndGetTopScoresDelegate;
        
        private System.Threading.SendOrPostCallback onGetTopScoresCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetFriendTopScoresDelegate;
        
        private EndOperationDelegate onEndGetFriendTopScoresDelegate;
        
        private System.Threading.SendOrPostCallback onGetFriendTopScoresCompletedDelegate;
        
        private BeginOperationDelegate onBeginPublishGameScoreDelegate;
        
        private EndOperationDelegate onEndPublishGameScoreDelegate;
        
        private System.Threading.SendOrPostCallback onPublishGameScoreCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public GameContentClient() {
        }
        
        public GameContentClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }  
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AddAppUserCompleted;
        
        public event System.EventHandler<GetTopScoresCompletedEventArgs> GetTopScoresCompleted;
        
        public event System.EventHandler<GetFriendTopScoresCompletedEventArgs> GetFriendTopScoresCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> PublishGameScoreCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ScoreList.GameServer.IGameContent.BeginAddAppUser(long userId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddAppUser(userId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void ScoreList.GameServer.IGameContent.EndAddAppUser(System.IAsyncResult result) {
            base.Channel.EndAddAppUser(result);
        }
        
        private System.IAsyncResult OnBeginAddAppUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            long userId = ((long)(inValues[0]));
            return ((ScoreList.GameServer.IGameContent)(this)).BeginAddAppUser(userId, callback, asyncState);
        }
        
        private object[] OnEndAddAppUser(System.IAsyncResult result) {
            ((ScoreList.GameServer.IGameContent)(this)).EndAddAppUser(result);
            return null;
        }
        
        private void OnAddAppUserCompleted(object state) {
            if ((this.AddAppUserCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AddAppUserCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddAppUserAsync(long userId) {
            this.AddAppUserAsync(userId, null);
        }
        
        public void AddAppUserAsync(long userId, object userState) {
            if ((this.onBeginAddAppUserDelegate == null)) {
                this.onBeginAddAppUserDelegate = new BeginOperationDelegate(this.OnBeginAddAppUser);
            }
            if ((this.onEndAddAppUserDelegate == null)) {
                this.onEndAddAppUserDelegate = new EndOperationDelegate(this.OnEndAddAppUser);
            }
            if ((this.onAddAppUserCompletedDelegate == null)) {
                this.onAddAppUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddAppUserCompleted);
            }
            base.InvokeAsync(this.onBeginAddAppUserDelegate, new object[] {
                        userId}, this.onEndAddAppUserDelegate, this.onAddAppUserCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ScoreList.GameServer.IGameContent.BeginGetTopScores(int count, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTopScores(count, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.Generic.List<ScoreList.GameServer.UserScore> ScoreList.GameServer.IGameContent.EndGetTopScores(System.IAsyncResult result) {
            return base.Channel.EndGetTopScores(result);
        }
        
        private System.IAsyncResult OnBeginGetTopScores(object[] inValues, System.AsyncCallback callback, object asyncState) {
            int count = ((int)(inValues[0]));
            return ((ScoreList.GameServer.IGameContent)(this)).BeginGetTopScores(count, callback, asyncState);
        }
        
        private object[] OnEndGetTopScores(System.IAsyncResult result) {
            System.Collections.Generic.List<ScoreList.GameServer.UserScore> retVal = ((ScoreList.GameServer.IGameContent)(this)).EndGetTopScores(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetTopScoresCompleted(object state) {
            if ((this.GetTopScoresCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetTopScoresCompleted(this, new GetTopScoresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTopScoresAsync(int count) {
            this.GetTopScoresAsync(count, null);
        }
        
        public void GetTopScoresAsync(int count, object userState) {
            if ((this.onBeginGetTopScoresDelegate == null)) {
                this.onBeginGetTopScoresDelegate = new BeginOperationDelegate(this.OnBeginGetTopScores);
            }
            if ((this.onEndGetTopScoresDelegate == null)) {
                this.onEndGetTopScoresDelegate = new EndOperationDelegate(this.OnEndGetTopScores);
            }
            if ((this.onGetTopScoresCompletedDelegate == null)) {
                this.onGetTopScoresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTopScoresCompleted);
            }
            base.InvokeAsync(this.onBeginGetTopScoresDelegate, new object[] {
                        count}, this.onEndGetTopScoresDelegate, this.onGetTopScoresCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ScoreList.GameServer.IGameContent.BeginGetFriendTopScores(System.Collections.Generic.List<long> Users, long myUserId, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetFriendTopScores(Users, myUserId, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails> ScoreList.GameServer.IGameContent.EndGetFriendTopScores(System.IAsyncResult result) {
            return base.Channel.EndGetFriendTopScores(result);
        }
        
        private System.IAsyncResult OnBeginGetFriendTopScores(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Collections.Generic.List<long> Users = ((System.Collections.Generic.List<long>)(inValues[0]));
            long myUserId = ((long)(inValues[1]));
            return ((ScoreList.GameServer.IGameContent)(this)).BeginGetFriendTopScores(Users, myUserId, callback, asyncState);
        }
        
        private object[] OnEndGetFriendTopScores(System.IAsyncResult result) {
            System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails> retVal = ((ScoreList.GameServer.IGameContent)(this)).EndGetFriendTopScores(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetFriendTopScoresCompleted(object state) {
            if ((this.GetFriendTopScoresCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetFriendTopScoresCompleted(this, new GetFriendTopScoresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetFriendTopScoresAsync(System.Collections.Generic.List<long> Users, long myUserId) {
            this.GetFriendTopScoresAsync(Users, myUserId, null);
        }
        
        public void GetFriendTopScoresAsync(System.Collections.Generic.List<long> Users, long myUserId, object userState) {
            if ((this.onBeginGetFriendTopScoresDelegate == null)) {
                this.onBeginGetFriendTopScoresDelegate = new BeginOperationDelegate(this.OnBeginGetFriendTopScores);
            }
            if ((this.onEndGetFriendTopScoresDelegate == null)) {
                this.onEndGetFriendTopScoresDelegate = new EndOperationDelegate(this.OnEndGetFriendTopScores);
            }
            if ((this.onGetFriendTopScoresCompletedDelegate == null)) {
                this.onGetFriendTopScoresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetFriendTopScoresCompleted);
            }
            base.InvokeAsync(this.onBeginGetFriendTopScoresDelegate, new object[] {
                        Users,
                        myUserId}, this.onEndGetFriendTopScoresDelegate, this.onGetFriendTopScoresCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ScoreList.GameServer.IGameContent.BeginPublishGameScore(long userId, long score, int level, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPublishGameScore(userId, score, level, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void ScoreList.GameServer.IGameContent.EndPublishGameScore(System.IAsyncResult result) {
            base.Channel.EndPublishGameScore(result);
        }
        
        private System.IAsyncResult OnBeginPublishGameScore(object[] inValues, System.AsyncCallback callback, object asyncState) {
            long userId = ((long)(inValues[0]));
            long score = ((long)(inValues[1]));
            int level = ((int)(inValues[2]));
            return ((ScoreList.GameServer.IGameContent)(this)).BeginPublishGameScore(userId, score, level, callback, asyncState);
        }
        
        private object[] OnEndPublishGameScore(System.IAsyncResult result) {
            ((ScoreList.GameServer.IGameContent)(this)).EndPublishGameScore(result);
            return null;
        }
        
        private void OnPublishGameScoreCompleted(object state) {
            if ((this.PublishGameScoreCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.PublishGameScoreCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PublishGameScoreAsync(long userId, long score, int level) {
            this.PublishGameScoreAsync(userId, score, level, null);
        }
        
        public void PublishGameScoreAsync(long userId, long score, int level, object userState) {
            if ((this.onBeginPublishGameScoreDelegate == null)) {
                this.onBeginPublishGameScoreDelegate = new BeginOperationDelegate(this.OnBeginPublishGameScore);
            }
            if ((this.onEndPublishGameScoreDelegate == null)) {
                this.onEndPublishGameScoreDelegate = new EndOperationDelegate(this.OnEndPublishGameScore);
            }
            if ((this.onPublishGameScoreCompletedDelegate == null)) {
                this.onPublishGameScoreCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPublishGameScoreCompleted);
            }
            base.InvokeAsync(this.onBeginPublishGameScoreDelegate, new object[] {
                        userId,
                        score,
                        level}, this.onEndPublishGameScoreDelegate, this.onPublishGameScoreCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override ScoreList.GameServer.IGameContent CreateChannel() {
            return new GameContentClientChannel(this);
        }
        
        private class GameContentClientChannel : System.ServiceModel.ClientBase<ScoreList.GameServer.IGameContent>.ChannelBase<ScoreList.GameServer.IGameContent>, ScoreList.GameServer.IGameContent {

            public GameContentClientChannel(System.ServiceModel.ClientBase<ScoreList.GameServer.IGameContent> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginAddAppUser(long userId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = userId;
                System.IAsyncResult _result = base.BeginInvoke("AddAppUser", _args, callback, asyncState);
                return _result;
            }
            
            public void EndAddAppUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("AddAppUser", _args, result);
            }
            
            public System.IAsyncResult BeginGetTopScores(int count, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = count;
                System.IAsyncResult _result = base.BeginInvoke("GetTopScores", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.Generic.List<ScoreList.GameServer.UserScore> EndGetTopScores(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.Generic.List<ScoreList.GameServer.UserScore> _result = ((System.Collections.Generic.List<ScoreList.GameServer.UserScore>)(base.EndInvoke("GetTopScores", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetFriendTopScores(System.Collections.Generic.List<long> Users, long myUserId, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = Users;
                _args[1] = myUserId;
                System.IAsyncResult _result = base.BeginInvoke("GetFriendTopScores", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails> EndGetFriendTopScores(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails> _result = ((System.Collections.Generic.List<ScoreList.GameServer.UserScoreDetails>)(base.EndInvoke("GetFriendTopScores", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginPublishGameScore(long userId, long score, int level, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = userId;
                _args[1] = score;
                _args[2] = level;
                System.IAsyncResult _result = base.BeginInvoke("PublishGameScore", _args, callback, asyncState);
                return _result;
            }
            
            public void EndPublishGameScore(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("PublishGameScore", _args, result);
            }
        }
    }
}
