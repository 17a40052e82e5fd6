/*
 * Holds one function entry (id, display name, action string and tag) as a mutable data object.
 * SecurityProvider builds these from reader rows and declares a lookup by action.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class Function:BaseEntity
    {
        private string _functionId;
        private string _functionName;
        private string _functionAction;
        private string _functionTag;

        public Function()
        {
        }

        /// <summary>
        /// Copies the four values exactly as given, nulls included. When SecurityProvider supplies
        /// them, database nulls have already become empty strings through ToString.
        /// </summary>
        public Function(string functionId, string functionName, string functionAction, string functionTag)

        {
            _functionId = functionId;
            _functionName = functionName;
            _functionAction = functionAction;
            _functionTag = functionTag;
         }

        public string FunctionId
        {
            set { _functionId = value; }
            get { return _functionId; }

        }
       
         public string FunctionName
        {
            set { _functionName = value; }
            get { return _functionName; }

        }
       
        public string FunctionAction
        {
            set { _functionAction = value; }
            get { return _functionAction; }

        }
        public string FunctionTag
        {
            set { _functionTag = value; }
            get { return _functionTag; }

        }
    }
}
