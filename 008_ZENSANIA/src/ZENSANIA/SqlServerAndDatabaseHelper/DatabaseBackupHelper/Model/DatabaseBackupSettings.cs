/*
 * Holds the inputs for a database backup and for a restore as plain property bags that either are
 * filled through setters after the parameterless constructor or get their connection, database
 * name and medium from the three-argument constructor. Backup settings carry data-contract and
 * binary serialization attributes, while restore settings carry none.
 */
using ZENSANIA.SqlServerAndDatabaseHelper.Model;
using Microsoft.Data.SqlClient;
using System;
using System.Runtime.Serialization;

namespace ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model
{
	[Serializable][DataContract]
	public class DatabaseBackupSettings
	{
		[DataMember]
		public IBackupMedium BackupMedium { get; set; }
		[DataMember]
		public string DatabaseName { get; set; }
		[DataMember]
		public SqlConnection SqlConnection { get; set; }
		[DataMember]
		public bool OverwriteExistingBackup { get; set; }
		[DataMember]
		public BackupCompressionType BackupCompressionType { get; set; }
		[DataMember]
		public string BackupDescription { get; set; }
		[DataMember]
		public string ArchivePassword { get; set; }
		[DataMember]
		public bool BackupToTempFirst { get; set; }
		[DataMember]
		public bool DeleteDatabaseAfter { get; set; }
		/// <summary>
		/// Has no DataMember attribute, so a DataContractSerializer round trip leaves this null.
		/// </summary>
		public string TemporaryFilesPath { get; set; }

		public DatabaseBackupSettings()
		{

		}
		/// <summary>
		/// Sets only these three values, so both flags stay false, strings stay null and
		/// compression is SqlCompression, the first enum member with value 0.
		/// </summary>
		public DatabaseBackupSettings(SqlConnection sqlConnection, string databaseName, IBackupMedium backupMedium)
		{
			SqlConnection = sqlConnection;
			DatabaseName = databaseName;
			BackupMedium = backupMedium;
		}
	}

	public class DatabaseRestoreSettings
	{
		public IBackupMedium BackupMedium { get; set; }
		public string DatabaseName { get; set; }
		public SqlConnection SqlConnection { get; set; }
		public bool OverwriteExisting { get; set; }
		public string PathToDiffrentDatabaseLocation { get; set; }
		public string PathToDifferentDrive { get; set; }
		public DatabaseRestoreSettings()
		{
		}
		/// <summary>
		/// Leaves OverwriteExisting false and both alternate paths null.
		/// </summary>
		public DatabaseRestoreSettings(SqlConnection sqlConnection, string databaseName, IBackupMedium backupMedium)
		{
			SqlConnection = sqlConnection;
			DatabaseName = databaseName;
			BackupMedium = backupMedium;
		}
	}
}
