/*
 * Collects patients through AddPatient and writes them as one XmlDocument on Serialize. The static
 * ValidatePatientList checks any document, including one Serialize produced, against the embedded
 * schema and never throws for bad input. The schema uses xs:all, so a Patient's child elements may
 * come in any order, but each may appear at most once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using ValbeLia.IxtadorCore.Domain.ModelEntities;

namespace ValbeLia.IxtadorCore.Xml
{
    /// <summary>
    /// A list of patients as XML: a PatientList element with one Patient element per patient.
    /// Lists written by Serialize, and lists prepared by hand in the same form, pass
    /// ValidatePatientList.
    /// </summary>
    public class XmlPatientList
    {
        /// <summary>
        /// Both names must match the element names declared in the schema, or every serialized list
        /// fails validation.
        /// </summary>
        private const string ListElementName = "PatientList";
        private const string PatientElementName = "Patient";

        /// <summary>
        /// Id is mandatory and must be a GUID; the other values may be left out. Gender is Male
        /// or Female and Birthdate is an xs:date such as 1970-01-31.
        /// </summary>
        private const string Schema =
            @"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' elementFormDefault='qualified'>
  <xs:simpleType name='guid'>
    <xs:restriction base='xs:string'>
      <xs:pattern value='[0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12}'/>
    </xs:restriction>
  </xs:simpleType>
  <xs:simpleType name='gender'>
    <xs:restriction base='xs:string'>
      <xs:enumeration value='Male'/>
      <xs:enumeration value='Female'/>
    </xs:restriction>
  </xs:simpleType>
  <xs:element name='PatientList'>
    <xs:complexType>
      <xs:sequence>
        <xs:element name='Patient' minOccurs='0' maxOccurs='unbounded'>
          <xs:complexType>
            <xs:all>
              <xs:element name='Id' type='guid'/>
              <xs:element name='Identifier' type='xs:string' minOccurs='0'/>
              <xs:element name='FirstName' type='xs:string' minOccurs='0'/>
              <xs:element name='LastName' type='xs:string' minOccurs='0'/>
              <xs:element name='MiddleName' type='xs:string' minOccurs='0'/>
              <xs:element name='Gender' type='gender' minOccurs='0'/>
              <xs:element name='Birthdate' type='xs:date' minOccurs='0'/>
              <xs:element name='Address1' type='xs:string' minOccurs='0'/>
              <xs:element name='Address2' type='xs:string' minOccurs='0'/>
              <xs:element name='ZipCode' type='xs:string' minOccurs='0'/>
              <xs:element name='City' type='xs:string' minOccurs='0'/>
              <xs:element name='State' type='xs:string' minOccurs='0'/>
              <xs:element name='Country' type='xs:string' minOccurs='0'/>
              <xs:element name='PhoneNumber' type='xs:string' minOccurs='0'/>
              <xs:element name='Email' type='xs:string' minOccurs='0'/>
            </xs:all>
          </xs:complexType>
        </xs:element>
      </xs:sequence>
    </xs:complexType>
  </xs:element>
</xs:schema>";

        /// <summary>
        /// Patients in the order they were added; null is never stored here.
        /// </summary>
        private readonly List<PatientDemographics> patients = new List<PatientDemographics>();

        public void AddPatient(PatientDemographics patient)
        {
            // A null patient is dropped without error, so Serialize never has to check for one.
            if (patient != null)
                patients.Add(patient);
        }

        /// <summary>
        /// Writes the patients in the order they were added; values that are not set are left
        /// out.
        /// </summary>
        public XmlDocument Serialize()
        {
            var document = new XmlDocument();
            // The root is appended first, and every Patient element becomes a child of it.
            var list = document.AppendChild(document.CreateElement(ListElementName));
            foreach (var patient in patients)
            {
                var element = list.AppendChild(document.CreateElement(PatientElementName));
                // The schema requires the hyphenated 8-4-4-4-12 hex form here, so EntityId's text
                // must take that form for the list to validate.
                Append(element, "Id", patient.EntityId.ToString());
                // A cast giving null leaves the element out through Append, which the schema
                // allows for every element except Id.
                Append(element, "Identifier", (string)patient.Identifier);
                Append(element, "FirstName", (string)patient.FirstName);
                Append(element, "LastName", (string)patient.LastName);
                Append(element, "MiddleName", (string)patient.MiddleName);
                // Only the monikers Male and Female pass the schema; a patient with no gender gets
                // no Gender element.
                Append(element, "Gender", patient.Gender == null ? null : patient.Gender.Moniker);
                // The fixed format and the invariant culture give the xs:date form whatever the
                // current culture is, e.g. 31 January 1970 becomes 1970-01-31.
                Append(element, "Birthdate", patient.Birthdate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                Append(element, "Address1", patient.Address1);
                Append(element, "Address2", patient.Address2);
                Append(element, "ZipCode", patient.ZipCode);
                Append(element, "City", patient.City);
                Append(element, "State", patient.State);
                Append(element, "Country", patient.Country);
                Append(element, "PhoneNumber", patient.PhoneNumber);
                Append(element, "Email", patient.Email);
            }
            // Each call builds a new document with no XML declaration, so earlier results are not
            // affected by later additions.
            return document;
        }

        /// <summary>
        /// Gives null for a valid patient list, otherwise the error that describes the first
        /// fault found.
        /// </summary>
        public static Exception ValidatePatientList(XmlDocument document)
        {
            // An empty document is reported as an error without being read.
            if (document == null || document.DocumentElement == null)
                return new XmlException("The patient list holds no XML.");
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            try
            {
                // Passing null as the target namespace takes it from the schema, which declares
                // none, so the elements must be in no namespace.
                using (var schemaReader = XmlReader.Create(new StringReader(Schema)))
                    settings.Schemas.Add(null, schemaReader);
                // Reading to the end is what drives validation; because no ValidationEventHandler
                // is set, the first schema error is thrown as an XmlSchemaValidationException and
                // caught below.
                using (var reader = XmlReader.Create(new XmlNodeReader(document), settings))
                    while (reader.Read())
                    {
                    }
                return null;
            }
            catch (Exception exception)
            {
                // Every exception is returned rather than thrown, including a failure to parse the
                // schema itself.
                return exception;
            }
        }

        private static void Append(XmlNode parent, string name, string value)
        {
            // Only null omits the element; an empty string still writes an empty element, which
            // fails for Id.
            if (value == null)
                return;
            // InnerText escapes characters such as < and &, so values need no escaping beforehand.
            parent.AppendChild(parent.OwnerDocument.CreateElement(name)).InnerText = value;
        }
    }
}
