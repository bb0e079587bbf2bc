/*
 * Plain, serializable copy of a cookie's name, value, path and domain; CreateCookie rebuilds a
 * System.Net.Cookie and Convert does so for a whole list.
 */
using System.Collections.Generic;
using System.Net;

namespace AlvaLin
{
	[System.Serializable]
	public class SerializeableCookie
	{
		public string Domain;

		public string Name;

		public string Value;

		public string Path;

		public static System.Net.Cookie CreateCookie(SerializeableCookie c)
		{
			return new System.Net.Cookie(c.Name, c.Value, c.Path, c.Domain );
		}

		public static CookieCollection Convert(List<SerializeableCookie> cookieList)
		{
			CookieCollection collection = new CookieCollection();

			// A null list throws here, since foreach needs an instance.
			foreach (SerializeableCookie cookie in cookieList)
			{
				collection.Add( CreateCookie( cookie ) );
			}

			return collection;
		}
	}
}
