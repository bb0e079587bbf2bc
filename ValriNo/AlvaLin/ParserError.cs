/*
 * Wraps a numeric parser error code; the constants run from 65 to 82, just above Namespace (64),
 * with 77 unassigned.
 */
namespace AlvaLin
{
	public class ParserError
	{
		public uint m_error;

		public const uint Namespace = 64u;

	    public const uint UNSUPPORTED_SITE = 65u;

	    public const uint PARSING_ERROR = 66u;

	    public const uint INPUT_URL_ERROR = 67u;

	    public const uint VIDEO_FILE_NOT_FOUND = 68u;

	    public const uint LOGIN_FAILED = 69u;

	    public const uint AUTH_NEEDED = 70u;

	    public const uint LOGIN_NOT_CORRESPONDED = 71u;

	    public const uint ERROR_COUNTRY_BLOCK = 72u;

	    public const uint FULLEPISODE_NOT_SUPPORTED = 73u;

	    public const uint VIDEO_FROM_OTHER_SITE = 74u;

	    public const uint UNKNOWN_CONTENT_TYPE = 75u;

	    public const uint UNKNOWN_ERROR = 76u;

	    public const uint VKONTAKTE_WRONG_URL_FORMAT = 78u;

	    public const uint RUTUBE_WRONG_URL_FORMAT = 79u;

	    public const uint MAIL_WRONG_URL_FORMAT = 80u;

        public const uint CAPTURELIB_EMPTY_LIST = 81u;

        public const uint PROTECTED_CONTENT = 82u;

		/// <summary>
		/// Lets a bare code stand where a ParserError is expected: ParserError e =
		/// ParserError.AUTH_NEEDED gives an instance whose m_error is 70.
		/// </summary>
		public static implicit operator ParserError(uint code)
		{
			return new ParserError
			{
				m_error = code
			};
		}
	}
}
