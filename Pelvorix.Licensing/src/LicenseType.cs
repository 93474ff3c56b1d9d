namespace Pelvorix.Licensing {

    /// <summary>
    /// Types of Pelvorix software license
    /// </summary>
    public enum LicenseType {
        /// <summary>
        /// Open source / GPL license. Redistribution is allowed        
        /// </summary>
        OpenSource,

        /// <summary>
        /// Academic license / free for non-commercial use
        /// </summary>
        Academic,

        /// <summary>
        /// Unrestricted, licensed, commercial software
        /// </summary>
        Commercial,

        /// <summary>
        /// License that limits the product to a specific evaluation period. Customers not allowed to redistribute
        /// </summary>
        Evaluation,

        /// <summary>
        /// License that extends an existing evaluation period. Customers not allowed to redistribute
        /// </summary>
        EvaluationExtension
    }
}
