/*
 * Maps a work item to a Guid, the same key type boards use for column ids.
 */
namespace Pelvorix.AldaVio.Core.ConfigurableBoards
{
    using System;
    using Tfs;

    public interface IColumnMapperRule
    {
        Guid Map(IWorkItem workItem);
    }
}
