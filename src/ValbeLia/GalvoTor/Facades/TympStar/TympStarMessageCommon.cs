/*
 * Builds the header that every TympStar test record shares: patient name, patient id, examiner, a
 * blank facility field, probe serial number, creation time, test type, test number and ear,
 * appended after the base record part. One static counter, shared by all instances, hands each new
 * message the next test number character, and RestTestNumber rewinds it. Subclasses fill
 * XyGraphicalMessges with the follow-up records that go out after their own record.
 */
using ValbeLia.Instruments.Tympanometers.TympStarPro.Xml;

using System.Collections.Generic;

namespace ValbeLia.GalvoTor.Facades.TympStar
{
    public class TympStarMessageCommon : TympStarMessageBase
    {
        /// <summary>
        /// Filled by subclass constructors and exposed by reference, so callers read and extend
        /// this same list.
        /// </summary>
        private readonly List<TympStarMessageBase> xyGraphicalMessges;

        private readonly string patientName;
        private readonly string patientId;
        private readonly string testerName;
        private readonly string facilityName;
        private readonly string probeSerialNumber;
        private readonly string dateTime;
        private readonly string testType = "00";
        protected readonly char TestNumber = '1';
        private readonly char earUnderTest = 'R';

        /// <summary>
        /// Shared by every instance; holds the test number most recently handed out, with '0'
        /// meaning none yet in this cycle.
        /// </summary>
        private static char lastTestNumber = '0';

        protected TympStarMessageCommon(Client client, short recordType, int testType, EarSide ear)
            : base(recordType)
        {
            xyGraphicalMessges = new List<TympStarMessageBase>();

            // First and last name are joined with a single space before padding to 45 characters.
            patientName = FormatPadRight(string.Format("{0} {1}", client.FirstName, client.LastName), 45);
            patientId = FormatPadRight(client.Id, 45);

            //make the tester name shorter
            testerName = FormatPadRight(client.Session.Examiner, 45);

            facilityName = FormatPadRight(string.Empty, 45);
            probeSerialNumber = FormatToLength(client.Session.ProbeSerialNumber, 9, ' ');
            // Month/day/year with a twelve-hour clock and an AM/PM marker.
            dateTime = client.Session.Created.ToString("MM/dd/yyyy hh:mm tt");
            this.testType = FormatToLength(testType, 2, ' ');
            this.TestNumber = UpdateTestNubmer();
            // EarSide.RIGHT gives 'R'; any other side gives 'L'.
            earUnderTest = ear == EarSide.RIGHT ? 'R' : 'L';
        }

        public List<TympStarMessageBase> XyGraphicalMessges
        {
            get { return xyGraphicalMessges; }
        }

        public override string GetMessagePart()
        {
            var messageToReturn = base.GetMessagePart();
            messageToReturn += patientName;
            messageToReturn += patientId;
            messageToReturn += testerName;
            messageToReturn += facilityName;
            messageToReturn += probeSerialNumber;
            messageToReturn += dateTime;
            messageToReturn += testType;
            messageToReturn += TestNumber;
            messageToReturn += earUnderTest;
            return messageToReturn;
        }

        /// <summary>
        /// After this call, the next message constructed gets test number '1'.
        /// </summary>
        public static void RestTestNumber()
        {
            lastTestNumber = '0';
        }

        /// <summary>
        /// Advances the shared counter through '1' to '9', then 'A' to 'Q', then wraps back to '1'.
        /// From '9' it jumps to 65 ('A'), and from 'Q' it jumps to 49 ('1'), giving 26 distinct
        /// numbers per cycle.
        /// </summary>
        private static char UpdateTestNubmer()
        {
            if (lastTestNumber < '9')
            {
                int charValue = lastTestNumber + 1;
                lastTestNumber = (char)charValue;
                return (char)charValue;
            }
            else if (lastTestNumber == '9')
            {
                int charValue = 65;
                lastTestNumber = (char)charValue;
                return (char)charValue;
            }
            else if (lastTestNumber < 'Q')
            {
                int charValue = lastTestNumber + 1;
                lastTestNumber = (char)charValue;
                return (char)charValue;
            }
            else
            {
                int charValue = 49;
                lastTestNumber = (char)charValue;
                return (char)charValue;
            }
        }
    }
}
