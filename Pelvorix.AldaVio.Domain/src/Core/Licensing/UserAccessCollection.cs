/*
 * Keeps one last-access time per user login, with logins made lower-case and trimmed so that
 * differing case or padding map to one entry. Add only ever moves a stored time forward, so the
 * collection keeps the latest time seen per user. Entries can be checked against a date, read,
 * removed by login or by a predicate, and copied into a SerializableDictionary.
 */
namespace Pelvorix.AldaVio.Domain.Core.Licensing
{
	using System;
	using System.Collections.Generic;
	using Pelvorix.AldaVio.Domain.Services.Serialization;

	public class UserAccessCollection
	{
		private readonly Dictionary<string, DateTime> registryEntries = new Dictionary<string, DateTime>();

		public IEnumerable<string> Users => registryEntries.Keys;

		public int Count => registryEntries.Count;

		/// <summary>
		/// The loop reads the parameter, which hides the field of the same name; Add writes to the
		/// field. Each time is cut to its date, so times from one day collapse to midnight.
		/// </summary>
		public UserAccessCollection(Dictionary<string, DateTime> registryEntries)
		{
			foreach (var userAccessEntry in registryEntries)
			{
				Add(userAccessEntry.Key, userAccessEntry.Value.Date);
			}
		}

		public DateTime GetLastAccessTime(string userLogin)
		{
			var normalizedUserLogin = NormalizedUserLogin(userLogin);

			// Throws KeyNotFoundException when the login has no entry.
			return registryEntries[normalizedUserLogin];
		}

		/// <summary>
		/// False for an unknown login. Because stored times may be midnight, an entry from earlier
		/// the same day fails a later time-of-day effective date.
		/// </summary>
		public bool AlreadyStampedAsOfEffectiveDate(string userLogin, DateTime effectiveDate)
		{
			var normalizedUserLogin = NormalizedUserLogin(userLogin);

			return registryEntries.ContainsKey(normalizedUserLogin) && registryEntries[normalizedUserLogin] >= effectiveDate;
		}

		public void Add(string userLogin, DateTime lastAccessTime)
		{
			var normalizedUserLogin = NormalizedUserLogin(userLogin);

			if (DoesNotAlreadyOrIsOutOfDate(normalizedUserLogin, lastAccessTime))
				registryEntries[normalizedUserLogin] = lastAccessTime;
		}

		public SerializableDictionary<string, DateTime> ToSerializableDictionary()
		{
			var serializableDictionary = new SerializableDictionary<string, DateTime>();

			foreach (var registryEntry in registryEntries)
			{
				serializableDictionary.Add(registryEntry.Key, registryEntry.Value);
			}
			return serializableDictionary;
		}

		/// <summary>
		/// Returns true only when the removal call reports more than zero entries removed.
		/// </summary>
		public bool Remove(Func<string, DateTime, bool> condition)
		{
			return registryEntries.Remove(condition) > 0;
		}

		public void Remove(string userLogin)
		{
			registryEntries.Remove(NormalizedUserLogin(userLogin));
		}

		/// <summary>
		/// True when the login is new or the stored time is strictly older, so an equal time is not
		/// rewritten.
		/// </summary>
		private bool DoesNotAlreadyOrIsOutOfDate(string normalizedUserLogin, DateTime lastAccessTime)
		{
			bool alreadyRegistered = registryEntries.ContainsKey(normalizedUserLogin);
			return !alreadyRegistered || registryEntries[normalizedUserLogin] < lastAccessTime;
		}

		private static string NormalizedUserLogin(string userLogin)
		{
			// A null login throws here, so every public member that takes a login rejects null.
			return userLogin.ToLower().Trim();
		}
	}
}
