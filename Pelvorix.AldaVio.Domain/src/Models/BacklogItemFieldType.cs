/*
 * Value kinds for a backlog item field, plus a NotValid member.
 */
namespace Pelvorix.AldaVio.Domain.Models
{
	public enum BacklogItemFieldType
	{
		DateTime,
		Double,
		Integer,
		LongText,
		NotValid
	}
}
