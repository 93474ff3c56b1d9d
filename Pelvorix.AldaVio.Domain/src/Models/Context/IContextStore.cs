/*
 * A key-value property store with an expiry flag, matching IApplicationContext's property-bag
 * members.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public interface IContextStore
	{
		bool IsExpired { get; }

		T GetProperty<T>(string key);

		T GetObjectProperty<T>(string key) where T : class;

		void SetProperty(string key, object value);
	}
}
