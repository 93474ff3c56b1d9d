/*
 * Data contract that carries a field's original value and its current value, both as strings.
 */
using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    [DataContract]
    internal class UpdateFieldResultDto
    {
        [DataMember]
        public string OriginalValue { get; set; }
        [DataMember]
        public string CurrentValue { get; set; }
    }
}
