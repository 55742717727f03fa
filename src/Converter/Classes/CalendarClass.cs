/*
 * Holds one calendar entry as five plain strings (sender name, serial, subject, start and end),
 * each behind a get/set property that stores and returns the value unchanged.
 */
#pragma warning disable 1591

namespace MBOXConverterWizard
{
    public class CalendarClass
    {
        #region Variable Declaration

        private string senderName;

        private string serial;

        private string subject;

        /// <summary>
        /// Dates are kept as text, so nothing here parses them or checks that the start comes
        /// before the end; any format the caller supplies is stored as given.
        /// </summary>
        private string startingDate;

        private string endingDate;


        #endregion

        #region Constructors

        /// <summary>
        /// Every field starts as null, so a property read before it is set returns null.
        /// </summary>
        public CalendarClass()
        {
        }


        #endregion

        public string SenderName
        {
            get
            {
                return this.senderName;
            }
            set
            {
                this.senderName = value;
            }
        }

        public string Serial
        {
            get
            {
                return this.serial;
            }
            set
            {
                this.serial = value;
            }
        }

        public string Subject
        {
            get
            {
                return this.subject;
            }
            set
            {
                this.subject = value;
            }
        }

        public string StartingDate
        {
            get
            {
                return this.startingDate;
            }
            set
            {
                this.startingDate = value;
            }
        }

        public string EndingDate
        {
            get
            {
                return this.endingDate;
            }
            set
            {
                this.endingDate = value;
            }
        }
    }
}
