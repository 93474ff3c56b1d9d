namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// The WIQL text of a link query.
    /// </summary>
    public class MultiLinkQuery
    {
        public MultiLinkQuery(string wiql)
        {
            Wiql = wiql;
        }

        public string Wiql { get; private set; }
    }
}
