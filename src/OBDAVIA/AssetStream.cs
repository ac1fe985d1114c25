/*
 * GetZipFileOffsetLength sets both out values to zero and returns true.
 */
namespace OBDAVIA
{
	public class AssetStream
	{
		public static bool GetZipFileOffsetLength(string zipFilePath, string fileName, out long offset, out long length)
		{
			offset = 0L;
			length = 0L;
			return true;
		}
	}
}
