namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// A change that could not be applied: the work item it targeted and why.
    /// </summary>
    public class ChangeError
    {
        public int Id { get; set; }

        public string Message { get; set; }
    }
}
