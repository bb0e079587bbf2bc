/*
 * Converts a variant to a string and parses it back.
 */
namespace Toggling.Experiments
{
	public interface IVariantsStringConverter<TVariant>
	{
		string ToString(TVariant value);
		bool TryParseString(string value, out TVariant result);
	}
}
