/*
 * Serializable class holding no data, with only a parameterless constructor.
 */
using System;

namespace AlvaLin
{
	[Serializable]
	public class RtmpConnectionInfo
	{
		public RtmpConnectionInfo() { }
	}
}
