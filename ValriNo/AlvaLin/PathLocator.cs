/*
 * Serializable pair of a video path and an audio path, set together or separately.
 */
namespace AlvaLin
{
	[System.Serializable]
	public class PathLocator
	{
		public PathLocator()
		{
		}

		public PathLocator(string videoPath, string audioPath)
		{
			VideoPath = videoPath;
			AudioPath = audioPath;
		}

		public string VideoPath { get; set; }

		public string AudioPath { get; set; }
	}
}
