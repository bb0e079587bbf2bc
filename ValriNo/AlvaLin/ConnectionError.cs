/*
 * Error codes for network failures, kept as uint constants, plus a thin wrapper that converts to
 * and from uint implicitly. The two static methods turn .NET web and socket exceptions into these
 * codes. Any status they do not list falls back to UnknownError.
 */
using System.Net;
using System.Net.Sockets;

namespace AlvaLin
{
	public class ConnectionError
	{
		/// <summary>
		/// Namespace is 0x80 and each code below is 0x80 plus a small offset, which keeps these
		/// codes apart from the DownloaderError (0x10) and DetectorError (0x20) ranges.
		/// </summary>
		public const uint Namespace           = 0x80;	
		public const uint ConnectFailure      = 0x81;
		public const uint Timeout             = 0x82;
		public const uint ProxyNameResolutionFailure = 0x83;
		public const uint UnknownError        = 0x84; // Used internally when mapping Windows Error
		public const uint NameResolutionFailure = 0x85;
		public const uint NetworkDown         = 0x86;
		public const uint NetworkUnreachable  = 0x87;
		public const uint ConnectionReset     = 0x88;
		public const uint ConnectionRefused   = 0x89;
		public const uint HostDown            = 0x8A;
		public const uint HostUnreachable     = 0x8B;
		public const uint ProtocolError       = 0x8C;
		public const uint RtmpError           = 0x8D;
		public const uint ProxyError          = 0x8E;
		
		private uint m_code;
		
		public static implicit operator ConnectionError (uint code)
		{
			return new ConnectionError() { m_code = code };
		}
		
		/// <summary>
		/// Converting a null ConnectionError throws NullReferenceException, because m_code is read
		/// directly.
		/// </summary>
		public static implicit operator uint (ConnectionError pCode)
		{
			return pCode.m_code;
		}

		/// <summary>
		/// Only five WebExceptionStatus values are mapped; any other status, for example
		/// SecureChannelFailure, returns UnknownError (0x84). ProtocolError is the status for a
		/// response that arrived carrying an HTTP error status.
		/// </summary>
		public static uint FromWebException(WebException ex)
		{
			uint error = UnknownError;

			if (ex.Status == WebExceptionStatus.ConnectFailure) {
				error = ConnectFailure;
			} else if (ex.Status == WebExceptionStatus.Timeout) {
				error = Timeout;
			} else if (ex.Status == WebExceptionStatus.ProxyNameResolutionFailure) {
				error = ProxyNameResolutionFailure;
			} else if (ex.Status == WebExceptionStatus.NameResolutionFailure) {
				error = NameResolutionFailure;
			} else if (ex.Status == WebExceptionStatus.ProtocolError) {
				error = ProtocolError;
			}

			return error;
		}

		public static uint FromSocketException(SocketException ex)
		{
			uint error = UnknownError;

			if (ex.SocketErrorCode == SocketError.NetworkDown) {
				error = NetworkDown;
			} else if (ex.SocketErrorCode == SocketError.NetworkUnreachable) {
				error = NetworkUnreachable;
			} else if (ex.SocketErrorCode == SocketError.ConnectionReset) {
				error = ConnectionReset;
			} else if (ex.SocketErrorCode == SocketError.ConnectionRefused) {
				error = ConnectionRefused;
			} else if (ex.SocketErrorCode == SocketError.HostDown) {
				error = HostDown;
			} else if (ex.SocketErrorCode == SocketError.HostUnreachable) {
				error = HostUnreachable;
			} else if (ex.SocketErrorCode == SocketError.HostNotFound) {
				// HostNotFound maps to NameResolutionFailure, the same code FromWebException
				// gives, so a failed name lookup reads the same from either source.
				error = NameResolutionFailure;
			}

			return error;
		}
	}
}
