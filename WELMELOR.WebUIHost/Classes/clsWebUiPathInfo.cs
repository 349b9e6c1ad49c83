/*
 * Extracts a packaged web UI into its own local folder and builds the paths used to open its start
 * page. The folder is the local root, then the type id, then the package name. DeployWebUiToLocal
 * extracts the package only when the start page is missing or the package file is newer than the
 * folder, so call it before relying on IndexHtmlFullPath.
 */
using System;
using System.IO;
using System.IO.Packaging;

namespace WELMELOR.WebUIHost.Classes
{
	internal class clsWebUiPathInfo
	{
		private readonly string m_DtmTypeId;

		private readonly string m_WebUiPackageName;

		private string m_WebUiPackagePath;

		private readonly string m_IndexHtml;

		public clsWebUiPathInfo(string localUiRoot, Guid dtmTypeId, string webUiPackagePath, string indexHtml)
		{
			// The "D" format gives the hyphenated GUID with no braces, which becomes both a folder
			// name and a URL segment.
			m_DtmTypeId = dtmTypeId.ToString("D");
			m_WebUiPackagePath = webUiPackagePath;
			m_WebUiPackageName = Path.GetFileNameWithoutExtension(webUiPackagePath);
			m_IndexHtml = indexHtml;
			LocalUiFolder = Path.Combine(localUiRoot, m_DtmTypeId, m_WebUiPackageName);
		}

		public void DeployWebUiToLocal()
		{
			if (!File.Exists(IndexHtmlFullPath) || File.GetLastWriteTime(m_WebUiPackagePath) > File.GetLastWriteTime(LocalUiFolder))
			{
				if (Directory.Exists(LocalUiFolder))
				{
					// Deleting first stops files left over from an older package from sitting
					// beside the new ones.
					Directory.Delete(LocalUiFolder, true);
				}
				clsWebUiPathInfo.ExtractToDirectory(m_WebUiPackagePath, LocalUiFolder);
			}
		}

		private static void ExtractToDirectory(string opcPackagePath, string localFolder)
		{
			string baseFolder = Path.GetFullPath(localFolder);
			// A trailing separator makes the prefix check below accept only paths inside the
			// folder, not a sibling such as "ui2" when the base is "ui".
			if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				baseFolder += Path.DirectorySeparatorChar;
			}
			using (Package package = Package.Open(opcPackagePath, FileMode.Open, FileAccess.Read))
			{
				foreach (PackagePart packagePart in package.GetParts())
				{
					// Part URIs begin with "/" and are percent-escaped, so "/css/my%20site.css"
					// becomes "css/my site.css".
					string path = Uri.UnescapeDataString(packagePart.Uri.OriginalString.TrimStart(new char[]
					{
						'/',
						'\\'
					}));
					string fullPath = Path.GetFullPath(Path.Combine(localFolder, path));
					// Parts whose resolved path leaves the target folder, for example through
					// "..", are skipped.
					if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					string directoryName = Path.GetDirectoryName(fullPath);
					if (!Directory.Exists(directoryName))
					{
						Directory.CreateDirectory(directoryName);
					}
					using (Stream stream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
					{
						using (FileStream fileStream = File.OpenWrite(fullPath))
						{
							stream.CopyTo(fileStream);
							fileStream.Close();
						}
					}
				}
			}
		}

		public string LocalUiFolder { get; }

		public string IndexHtmlFullPath
		{
			get
			{
				return Path.Combine(LocalUiFolder, m_IndexHtml);
			}
		}

		public string IndexHtmlFitsUrl
		{
			get
			{
				// Backslash-separated relative path, such as typeId\package\index.html.
				return m_DtmTypeId + "\\" + m_WebUiPackageName + "\\" + m_IndexHtml;
			}
		}
	}
}
