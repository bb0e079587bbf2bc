/*
 * Immutable bundle of a URL, an HTTP method, a data string and a TimeSpan interval, all set once
 * in the public constructor; the private constructor leaves them null or zero.
 */
using System;
using System.Net.Http;

namespace AlvaLin
{
	[Serializable]
	public class HeartBeatInfo
	{
		public Uri HeartBeatUrl { get; }
		public HttpMethod HttpRequestMethod { get; }
		public string HeartBeatData { get; }
		public TimeSpan HeartBeatInterval { get; }


		public HeartBeatInfo(Uri heartBeatUrl, HttpMethod httpRequestMethod, string heartBeatData, TimeSpan heartBeatInterval)
		{
			HeartBeatUrl = heartBeatUrl;
			HttpRequestMethod = httpRequestMethod;
			HeartBeatData = heartBeatData;
			HeartBeatInterval = heartBeatInterval;
		}

		private HeartBeatInfo()
		{
		}
	}
}
