/*
 * Names three backup compression choices, each serializable as a data-contract member and carrying
 * readable text in its Description attribute.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZENSANIA.SqlServerAndDatabaseHelper.DatabaseBackupHelper.Model
{
	[DataContract]
	public enum BackupCompressionType
	{
		[EnumMember]
		[Description("SQL Server Compression")]
		SqlCompression,

		[EnumMember]
		[Description("Zip Compression")]
		ZipCompression,

		[EnumMember]
		[Description("None")]
		NoCompression,
	}
}
