/*
 * Holds a user's id, name, department and email as a mutable data object with no validation.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class UltraUser : BaseEntity
    {
        private string _userId;
        private string _name;
        private string _department;
        private string _email;

        public UltraUser()
        {
        }
        public UltraUser(string userId, string name, string department, string email)
        {
            _userId = userId;
            _name = name;
            _department = department;
            _email = email;
        }

        /// <summary>
        /// The property is spelled UserID while the field and constructor use userId. Callers and
        /// any name-based binding must use this exact spelling.
        /// </summary>
        public string UserID
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Department
        {
            get { return _department; }
            set { _department = value; }
        }

       
        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }


       
    }
}
