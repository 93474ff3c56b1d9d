namespace Pelvorix.AldaVio.Core.ProductBacklog.Templates
{
    /// <summary>
    /// Outcome of a check; Message explains the first problem found.
    /// </summary>
    public class ValidationResult
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }
    }
}
