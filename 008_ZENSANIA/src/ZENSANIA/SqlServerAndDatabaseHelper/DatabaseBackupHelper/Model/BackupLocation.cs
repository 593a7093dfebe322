namespace ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model
{
	/// <summary>
	/// Where SQL Server writes the .bak file of one backup run, and where it goes afterwards.
	/// </summary>
	public class BackupLocation
	{
		/// <summary>
		/// Folder the server writes the backup to (the staging folder when staged).
		/// </summary>
		public string Path { get; set; }

		/// <summary>
		/// File name of the backup, with extension.
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		/// Credentials for the share that <see cref="Path"/> lies on.
		/// </summary>
		public string Username { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Final destination of a staged backup file, or null when it is written in place.
		/// </summary>
		public string CopyBackupTo { get; set; }

		/// <summary>
		/// True when the server reaches <see cref="Path"/> through a mapped network drive.
		/// </summary>
		public bool IsNetworkLocation { get; set; }

		/// <summary>
		/// Path of the backup file on the mapped drive, set once the drive is mapped.
		/// </summary>
		public string NetworkDrivePath { get; set; }
	}
}
