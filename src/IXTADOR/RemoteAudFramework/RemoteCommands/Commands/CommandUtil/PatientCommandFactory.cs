/*
 * Builds a PatientCommand from a Patient element by copying the text of known child elements into
 * the matching string properties; CommandFactory calls it once for each Patient element.
 */
namespace IXTADOR.RemoteAudFramework.RemoteCommands.Commands.CommandUtil
{
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Loads the patient name into the RAD
    /// </summary>
    public class PatientCommandFactory : AbstractCommandFactory
    {
        /// <summary>
        /// Creates the sub command.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public override SubCommand CreateSubCommand(XElement element)
        {
            PatientCommand patient = new PatientCommand();

            // Children are matched by exact, case-sensitive name. Unknown children are ignored,
            // absent ones leave their property null, and a repeated one overwrites the earlier
            // value.
            if (element.HasElements)
            {
                var items = element.Elements().ToList<XElement>();
                foreach (XElement ele in items)
                {
                    if (ele.Name.ToString().Equals("FirstName"))
                    {
                        // XElement.Value returns all the text inside the element, including the
                        // text of any nested elements joined together.
                        patient.FirstName = ele.Value;
                    }
                    else if (ele.Name.ToString().Equals("LastName"))
                    {
                        patient.LastName = ele.Value;
                    }
                    else if (ele.Name.ToString().Equals("Gender"))
                    {
                        patient.Gender = ele.Value;
                    }
                    else if (ele.Name.ToString().Equals("Id"))
                    {
                        patient.Id = ele.Value;
                    }
                    else if (ele.Name.ToString().Equals("DateOfBirth"))
                    {
                        patient.DateOfBirth = ele.Value;
                    }
                    else if (ele.Name.ToString().Equals("Guid"))
                    {
                        patient.Guid = ele.Value;
                    }
                }
            }

            return patient;
        }
    }
}
