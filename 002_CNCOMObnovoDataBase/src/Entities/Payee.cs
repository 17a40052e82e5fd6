/*
 * Describes a payee company with its code and contact details as a mutable data object. The two
 * filled constructors match PayeeProvider's detail and summary reads: the nine-argument form sets
 * every field, while the four-argument form leaves the contact fields at their empty-string
 * defaults.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class Payee : BaseEntity
    {
        private string _payeeId;
        private string _companyId;
        private string _payeeCode;
        private string _company;
        /// <summary>
        /// Contact fields start as empty strings rather than null, so payees built by the
        /// four-argument or parameterless constructor can be shown or concatenated without null
        /// checks. The identifier and company fields have no default and stay null.
        /// </summary>
        private string _address = "";
        private string _contactPerson = "";
        private string _phone = "";
        private string _fax = "";
        private string _email = "";

        public string PayeeId
        {
            get { return _payeeId; }
            set { _payeeId = value; }
        }

        public string CompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
        }

        public string PayeeCode
        {
            get { return _payeeCode; }
            set { _payeeCode = value; }
        }

        public string Company
        {
            get { return _company; }
            set { _company = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string ContactPerson
        {
            get { return _contactPerson; }
            set { _contactPerson = value; }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        public string Email
        {
            get { return _email; }
            set { _email = value; }
        }

        public Payee()
        {
        }

        public Payee(string payeeId, string companyId, string payeeCode,
            string company, string address, string contactPerson,
            string phone, string fax, string email)
        {
            _payeeId = payeeId;
            _companyId = companyId;
            _payeeCode = payeeCode;
            _company = company;
            // These assignments overwrite the empty-string defaults with whatever is passed,
            // including null.
            _address = address;
            _contactPerson = contactPerson;
            _phone = phone;
            _fax = fax;
            _email = email;
        }

        /// <summary>
        /// Summary form that sets only identity and company name; the contact properties keep their
        /// empty-string defaults.
        /// </summary>
        public Payee(string payeeId, string companyId, string payeeCode,string company)
        {
            _payeeId = payeeId;
            _companyId = companyId;
            _payeeCode = payeeCode;
            _company = company;
        }
    }
}
