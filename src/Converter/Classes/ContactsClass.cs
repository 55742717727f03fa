/*
 * Holds one contact's details as twelve separate strings behind get/set properties: name, company,
 * job title, email, web page, home and business addresses, home, business and mobile phone
 * numbers, business fax and SNo. No property validates, trims or links to another, so callers fill
 * the fields in any order and any subset.
 */
namespace MBOXConverterWizard
{
    public class ContactsClass
    {
        /// <summary>
        /// Each address is one string rather than separate street or city parts, so any line breaks
        /// or separators within it stay as the caller wrote them.
        /// </summary>
        private string businessAddress;

        private string businessFaxNo;

        private string businessPhoneNo;

        private string company;

        /// <summary>
        /// Any text is accepted here, including an empty string or one that is not an email
        /// address.
        /// </summary>
        private string email;

        private string fullName;

        private string homeAddress;

        private string homePhoneNo;

        private string jobTitle;

        private string mobilePhoneNo;

        /// <summary>
        /// This is a string like every other field, so nothing here keeps it numeric or unique
        /// across contacts.
        /// </summary>
        private string sNo;

        private string webPageAddress;

        /// <summary>
        /// All twelve fields start as null, so unset properties read back as null rather than empty
        /// strings.
        /// </summary>
        public ContactsClass()
        {
        }

        public string BusinessAddress
        {
            get
            {
                return this.businessAddress;
            }
            set
            {
                this.businessAddress = value;
            }
        }

        public string BusinessFaxNo
        {
            get
            {
                return this.businessFaxNo;
            }
            set
            {
                this.businessFaxNo = value;
            }
        }

        public string BusinessPhoneNo
        {
            get
            {
                return this.businessPhoneNo;
            }
            set
            {
                this.businessPhoneNo = value;
            }
        }
        public string Company
        {
            get
            {
                return this.company;
            }
            set
            {
                this.company = value;
            }
        }

        /// <summary>
        /// The setter stores null as readily as text, so readers must allow for either.
        /// </summary>
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }

        public string FullName
        {
            get
            {
                return this.fullName;
            }
            set
            {
                this.fullName = value;
            }
        }

        public string HomeAddress
        {
            get
            {
                return this.homeAddress;
            }
            set
            {
                this.homeAddress = value;
            }
        }

        public string HomePhoneNo
        {
            get
            {
                return this.homePhoneNo;
            }
            set
            {
                this.homePhoneNo = value;
            }
        }

        public string JobTitle
        {
            get
            {
                return this.jobTitle;
            }
            set
            {
                this.jobTitle = value;
            }
        }

        public string MobilePhoneNo
        {
            get
            {
                return this.mobilePhoneNo;
            }
            set
            {
                this.mobilePhoneNo = value;
            }
        }

        public string SNo
        {
            get
            {
                return this.sNo;
            }
            set
            {
                this.sNo = value;
            }
        }

        /// <summary>
        /// This is stored as free text, and no scheme or format is added or checked.
        /// </summary>
        public string WebPageAddress
        {
            get
            {
                return this.webPageAddress;
            }
            set
            {
                this.webPageAddress = value;
            }
        }
    }
}
