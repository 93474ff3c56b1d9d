/*
 * Stores any object under a key for a duration; Get works only with reference types.
 */
namespace Pelvorix.AldaVio.Core.Common
{
	using System;

	public interface IValueCache
	{
		void Store(string key, object value, TimeSpan duration);

		T Get<T>(string key) where T : class;
	}
}
