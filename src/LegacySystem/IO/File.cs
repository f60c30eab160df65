/*
 * Declares an empty class with only a public parameterless constructor.
 */
#pragma warning disable 1591

namespace LegacySystem.IO
{
	public class File
	{
		public File()
		{
		}
	}
}
