using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Properties;

namespace Pelvorix.AldaVio.Domain.Exceptions
{
    /// <summary>
    /// A work item that cannot be saved because of one field. The message names the work item and
    /// the field and says why the value is refused, e.g. "#12 Title: Cannot be Empty".
    /// </summary>
    public class AldaVioInvalidBacklogItemFieldException : AldaVioException
    {
        /// <summary>
        /// The status message is itself a format string that gets the field name as {0}. A resource
        /// text with any other placeholder would make the constructor throw a FormatException.
        /// </summary>
        public AldaVioInvalidBacklogItemFieldException(int workItemId, string fieldName, FieldStatus status)
            : base(string.Format("#{0} {1}: {2}", workItemId, fieldName, string.Format(GetStatusMessage(status), fieldName)))
        {
        }

        private static string GetStatusMessage(FieldStatus status)
        {
            switch (status)
            {
                case FieldStatus.InvalidEmpty:
                    return Resources.ConnotBeEmpty;
                case FieldStatus.InvalidNotEmpty:
                    return Resources.ShouldBeEmpty;
                case FieldStatus.InvalidFormat:
                    return Resources.InvalidFormat;
                case FieldStatus.InvalidListValue:
                    return Resources.InvalidListValue;
                case FieldStatus.InvalidNotOldValue:
                    return Resources.ShouldNotBeOldValue;
                case FieldStatus.InvalidEmptyOrOldValue:
                    return Resources.EmptyOrOldValue;
                case FieldStatus.InvalidNotEmptyOrOldValue:
                    return Resources.ShouldBeEmptyOrNotOldValue;
                case FieldStatus.InvalidValueInOtherField:
                    return Resources.InvalidValueInOtherField;
                case FieldStatus.InvalidValueNotInOtherField:
                    return Resources.InvalidValueNotInOtherField;
                case FieldStatus.InvalidDate:
                    return Resources.InvalidDate;
                case FieldStatus.InvalidTooLong:
                    return Resources.TooLongValue;
                case FieldStatus.InvalidType:
                    return Resources.InvalidType;
                case FieldStatus.InvalidComputedField:
                    return Resources.InvalidComputedField;
                case FieldStatus.InvalidPath:
                    return Resources.InvalidPath;
                case FieldStatus.InvalidCharacters:
                    return Resources.InvalidCharacters;
                // Every status without a case of its own lands here, so a status added to
                // FieldStatus later still gives a message and never an exception.
                default:
                    return Resources.InvalidForUnknownReason;
            }
        }
    }
}
