/*
 * Lists the two transport protocols, HTTP and RTMP, as enum values.
 */
namespace AlvaLin
{
	public enum Protocol
	{
		HTTP,
		RTMP
	}
}
