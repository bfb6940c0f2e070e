/*
 * Holds a patient's identity and contact details as settable properties, with no checks. The
 * identifier and names are ShortText, which compare by their characters, while the address and
 * contact fields are plain strings.
 */
using System;
using ValbeLia.IxtadorCore.Domain.Model;
using ValbeLia.IxtadorCore.Domain.ModelProperties;

namespace ValbeLia.IxtadorCore.Domain.ModelEntities
{
    /// <summary>
    /// Who a patient is and how to reach them.
    /// </summary>
    public class PatientDemographics
    {
        /// <summary>
        /// Nothing here assigns it, so a new instance holds Guid.Empty until it is set.
        /// </summary>
        public Guid EntityId { get; set; }

        public ShortText Identifier { get; set; }

        public ShortText FirstName { get; set; }

        public ShortText LastName { get; set; }

        public ShortText MiddleName { get; set; }

        public Gender Gender { get; set; }

        public DateTime Birthdate { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string Country { get; set; }

        public string PhoneNumber { get; set; }

        public string Email { get; set; }
    }
}
