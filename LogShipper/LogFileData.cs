/*
 * Pairs a chosen file's full path with its name; ToString returns the name, so list boxes show
 * only that.
 */
namespace LogShipper
{
	public class LogFileData
	{
		public readonly string fileName;
		public readonly string filePath;
		
		public LogFileData(string fileName, string filePath)
		{
			this.fileName = fileName;
			this.filePath = filePath;
		}
		
		public override string ToString()
		{
			return this.fileName;
		}
	}
}
