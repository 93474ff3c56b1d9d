/*
 * List of loaded template configurations searched by exact, case-sensitive name; a lookup returns
 * the first match or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Services.Configuration
{
    public class AldaVioConfigurations: List<AldaVioConfiguration>
    {
        public AldaVioConfiguration FindByTemplateName(string templateName)
        {
            return this.FirstOrDefault(templateConfiguration => templateConfiguration.Name == templateName);
        }
    }
}
