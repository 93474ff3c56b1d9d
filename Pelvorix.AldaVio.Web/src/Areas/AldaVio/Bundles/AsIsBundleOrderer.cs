/*
 * Keeps a bundle's files in the order they were included: OrderFiles hands back the given sequence
 * unchanged, so nothing is sorted or moved.
 */
using System.Collections.Generic;
using System.IO;
using System.Web.Optimization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Bundles
{
    public class AsIsBundleOrderer : IBundleOrderer
    {
        public virtual IEnumerable<FileInfo> OrderFiles(BundleContext context, IEnumerable<FileInfo> files)
        {
            return files;
        }
    }
}
