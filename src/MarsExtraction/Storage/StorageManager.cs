/*
 * Builds save paths under the user's Personal folder as My Games/<game name>/ plus an optional
 * subfolder, each ending in a separator, and creates the screenshot folder on demand.
 */
using System;
using System.IO;
using System.Text;

namespace MarsExtraction.Storage
{
	public static class StorageManager
	{
		private const string ContainerFolder = "My Games";
		private const string GameName = "M.A.R.S. Extraction";
		
		public static string GetSavePath(string folder)
		{
			var savePath = new StringBuilder();
			savePath.Append(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			savePath.Append(Path.DirectorySeparatorChar);
			savePath.Append(ContainerFolder);
			savePath.Append(Path.DirectorySeparatorChar);
			savePath.Append(GameName);
			savePath.Append(Path.DirectorySeparatorChar);
			// An empty folder yields the game root itself; e.g. "Saves" gives .../M.A.R.S.
			// Extraction/Saves/.
			if (folder != string.Empty)
			{
				savePath.Append(folder);
				savePath.Append(Path.DirectorySeparatorChar);
			}
			return savePath.ToString();
		}
		
		public static string GetFilePath(string folder, string fileName)
		{
			return Path.Combine(GetSavePath(folder), fileName);
		}
		
		public static string GetScreenshotFilePath()
		{
			// Local time to the second, so two shots in the same second get the same name.
			var fileName = string.Format("MarsExtraction_{0}.png", DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
			var savePath = GetSavePath("Screenshots");
			
			if (!Directory.Exists(savePath))
			{
				Directory.CreateDirectory(savePath);
			}
			
			return Path.Combine(savePath, fileName);
		}
	}
}
