/*
 * Reads, writes, deletes and checks for named files in the local data folder given by
 * FileUtils.LocalDataPath. Every path goes through GetFilePath, which creates that folder when it
 * is missing.
 */
using System.IO;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.Addins.CalendarSources.GoogleCalendarSource
{
	internal static class AppData
	{
		public static string SpecificPath => FileUtils.LocalDataPath;

		public static void DeleteFile(string file)
		{
			var filePath = GetFilePath(file);
			if (File.Exists(filePath))
				File.Delete(filePath);
		}

		public static bool Exists(string file)
		{
			return File.Exists(GetFilePath(file));
		}

		/// <summary>
		/// Even lookups such as Exists and ReadFile create the data folder as a side effect.
		/// </summary>
		public static string GetFilePath(string file)
		{
			var saveFolder = SpecificPath;
			if (!Directory.Exists(saveFolder))
				Directory.CreateDirectory(saveFolder);
			return Path.Combine(SpecificPath, file);
		}

		/// <summary>
		/// Returns null rather than throwing when the file is absent.
		/// </summary>
		public static byte[] ReadFile(string file)
		{
			var filePath = GetFilePath(file);
			if (!File.Exists(filePath))
				return null;
			return File.ReadAllBytes(filePath);
		}

		/// <summary>
		/// Replaces any existing file of the same name.
		/// </summary>
		public static void WriteFile(string file, byte[] contents)
		{
			var filePath = GetFilePath(file);
			File.WriteAllBytes(filePath, contents);
		}
	}
}
