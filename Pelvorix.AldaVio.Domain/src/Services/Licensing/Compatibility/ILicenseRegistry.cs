/*
 * Loads a License, reads the stored license text, or deletes it.
 */
using Pelvorix.Licensing.AldaVio;

namespace Pelvorix.AldaVio.Domain.Services.Licensing.Compatibility
{
    public interface ILicenseRegistry
    {
        License Load();

        string Read();

        void Delete();
    }
}
