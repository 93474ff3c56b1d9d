/*
 * A work item's identity, core fields, allowed next states, tags and a raw field dictionary, with
 * typed getters and a generic setter.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System;
    using System.Collections.Generic;
    using Tfs.Common;

    public interface IWorkItem
    {
        int Id { get; }
        string Title { get; set; }
        string State { get; set; }
        string Type { get; }
        List<string> AllowedNextStates { get; }
        IDictionary<string, object> Fields { get; }
        string Project { get; }
        string Area { get; set; }
        string Iteration { get; set; }
        int IterationId { get; }
        int AreaId { get; }
        string[] Tags { get; }

        /// <summary>
        /// Each typed getter takes a fallback value; only GetInt gives it no default, so callers
        /// must always pass one.
        /// </summary>
        long GetLong(string fieldName, long defaultValue = 0);
        double? GetDouble(string fieldName, double? defaultValue = null);
        int? GetInt(string fieldName, int? defaultValue);
        DateTime? GetDate(string fieldName, DateTime? defaultValue = null);

        /// <summary>
        /// Takes an untyped object, so the value's type is not checked by this signature.
        /// </summary>
        void Set(string fieldName, object value);
        bool HasField(string fieldName);
        string GetString(string fieldName, string defaultValue = null);
        List<T> GetAllowedValues<T>(string fieldName);
    }
}
