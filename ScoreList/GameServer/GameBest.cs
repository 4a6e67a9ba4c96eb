namespace ScoreList.GameServer
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserScore", Namespace="http://schemas.datacontract.org/2004/07/FBWebApp")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ScoreList.GameServer.UserScoreDetails))]
    public partial class UserScore : object, System.ComponentModel.INotifyPropertyChanged {
        
        private short GameIdField;
        
        private System.Nullable<long> ScoreField;
        
        private decimal UIdField;
        
        private System.Nullable<short> UserLevelField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public short GameId {
            get {
                return this.GameIdField;
            }
            set {
                if ((this.GameIdField.Equals(value) != true)) {
                    this.GameIdField = value;
                    this.RaisePropertyChanged("GameId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> Score {
            get {
                return this.ScoreField;
            }
            set {
                if ((this.ScoreField.Equals(value) != true)) {
                    this.ScoreField = value;
                    this.RaisePropertyChanged("Score");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public decimal UId {
            get {
                return this.UIdField;
            }
            set {
                if ((this.UIdField.Equals(value) != true)) {
                    this.UIdField = value;
                    this.RaisePropertyChanged("UId");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<short> UserLevel {
            get {
                return this.UserLevelField;
            }
            set {
                if ((this.UserLevelField.Equals(value) != true)) {
                    this.UserLevelField = value;
                    this.RaisePropertyChanged("UserLevel");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="UserScoreDetails", Namespace="http://schemas.datacontract.org/2004/07/FBWebApp")]
    public partial class UserScoreDetails : ScoreList.GameServer.UserScore {
        
        private int RankField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Rank {
            get {
                return this.RankField;
            }
            set {
                if ((this.RankField.Equals(value) != true)) {
                    this.RankField = value;
                    this.RaisePropertyChanged("Rank");
                }
            }
        }
    }
}

namespace ScoreList.GameServer
{
    /// <summary>
    /// ScoreList.GameServer.GetTopScoresCompletedEventArgs の Result にアクセスするために使用されるデリゲート メソッドのラッパーです。
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetTopScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        public GetTopScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// オペレーションから返された値にアクセスします。
        /// </summary>
        public System.Collections.Generic.List<UserScore> Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Collections.Generic.List<UserScore>)(this.results[0]));
            }
        }
    }

}

namespace ScoreList.GameServer
{
    /// <summary>
    /// ScoreList.GameServer.GetFriendTopScoresCompletedEventArgs の Result にアクセスするために使用されるデリゲート メソッドのラッパーです。
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public partial class GetFriendTopScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public GetFriendTopScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// オペレーションから返された値にアクセスします。
        /// </summary>
        public System.Collections.Generic.List<UserScoreDetails> Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.Collections.Generic.List<UserScoreDetails>)(this.results[0]));
            }
        }
    }
}
