namespace Pelvorix.AldaVio.Web.Classes
{
    /// <summary>
    /// Who works on which project of which collection.
    /// </summary>
    public class Moniker
    {
        public string UserName { get; set; }

        public string CollectionName { get; set; }

        public int ProjectId { get; set; }

        public string CurrentUserDisplayName { get; set; }
    }
}
