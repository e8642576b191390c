/*
 * Resolves a file name to a path in the app's personal folder, copying the bundled fennolin.db3
 * asset there first if no file exists, so later calls reuse the copy.
 */
using System;
using System.IO;
using Android.App;

namespace TheBalancer.Droid
{
	public class FileAccessHelper
	{
		public static string GetLocalFilePath(string filename)
		{
			string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
			CopyDatabaseIfNotExists(path);
			return path;

		}

		private static void CopyDatabaseIfNotExists(string dbPath)
		{
			if (!File.Exists(dbPath))
				using (var br = new BinaryReader(Application.Context.Assets.Open("fennolin.db3")))
				{
					using (var bw = new BinaryWriter(new FileStream(dbPath, FileMode.Create)))
					{
						// Whatever name was passed, the fennolin.db3 asset is copied in 2048-byte
						// chunks; Read returns 0 at the asset's end, which ends the loop.
						byte[] buffer = new byte[2048];
						int length = 0;
						while ((length = br.Read(buffer, 0, buffer.Length)) > 0)
							bw.Write(buffer, 0, length);
					}

				}

		}
	}
}
