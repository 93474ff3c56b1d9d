using Pelvorix.AldaVio.Domain.Services.Licensing;

namespace Pelvorix.AldaVio.Domain.Tfs
{
    /// <summary>
    /// Project, team and user of the current TFS web request, as given by the caller.
    /// </summary>
    public class TfsSessionContext : ISessionContext
    {
        public string Project { get; set; }

        public string Team { get; set; }

        public string User { get; set; }
    }
}
