/*
 * Wraps a detector error code; any uint converts implicitly into a new instance holding it.
 */
namespace AlvaLin
{
	public class DetectorError
	{
		public const uint Namespace = 0x20;		
		
		public uint m_error;

		public static implicit operator DetectorError (uint code)
		{
			return new DetectorError() { m_error = code };
		}
	}
}
