namespace Pelvorix.AldaVio.Models
{
    /// <summary>
    /// Enumeration who encode the type of fields.
    /// </summary>
    public enum BacklogItemFieldType {
        /// <summary>
        /// Field type is <code>DateTime</code>
        /// </summary>
        DateTime,
        /// <summary>
        /// Field type is <code>Double</code>
        /// </summary>
        Double,
        /// <summary>
        /// Field type is <code>Integer</code>
        /// </summary>
        Integer,
        /// <summary>
        /// Field type is <code>LongText</code>
        /// </summary>
        LongText,
        /// <summary>
        /// Field type is <code>NotValid</code>
        /// </summary>
        NotValid
    }
}
