using System.Runtime.Serialization;

namespace Pelvorix.AldaVio.Web.Classes.Dto
{
    /// <summary>
    /// Data contract naming an item id, one of its fields and a new value, visible only inside this
    /// assembly.
    /// </summary>
    [DataContract]
    internal class UpdateFieldDto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Field { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
