/*
 * Describes a backup target by path, extension and file name, and tracks temporary files through a
 * settable list, a TemporaryLocation and AddTemporaryFile.
 */
using System.Collections.Generic;

namespace ZENSANIA.SqlServerAndDatabaseHelper.Model
{
	public interface IBackupMedium
	{
		string CompletePath { get; set; }
		string FileExtension { get; }
		string Filename { get; }
		List<string> TemporaryFiles { get; set; }
		TemporaryLocation TemporaryLocation { get; set; }
		void AddTemporaryFile(string tempFilePath);
	}
}
