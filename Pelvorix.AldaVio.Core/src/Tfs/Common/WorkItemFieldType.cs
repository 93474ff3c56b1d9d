/*
 * Lists the data types a work item field can have, from Guid to TreePath.
 */
namespace Pelvorix.AldaVio.Core.Tfs.Common
{
    public enum WorkItemFieldType
    {
        Guid,
        Boolean,
        DateTime,
        Double,
        History,
        Html,
        Integer,
        Internal,
        PlainText,
        String,
        TreePath
    }
}
