/*
 * An enum whose one value, NotSupported, is its default zero.
 */
namespace AlvaLin
{
	public enum SiteID
	{
		NotSupported
	}
}
