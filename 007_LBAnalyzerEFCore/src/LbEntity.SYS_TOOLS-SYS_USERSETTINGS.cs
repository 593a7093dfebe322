/*
 * Configures Entity Framework Core mappings for eight entity types, each in its own private method
 * that receives the ModelBuilder and binds one entity to a table of the same name in the dbo
 * schema. Every method follows one pattern: a uniqueidentifier primary key that SQL Server fills
 * with newsequentialid() when the application leaves it unset, record and change timestamps
 * defaulting to getutcdate() on insert, and record and change user columns the application
 * supplies itself. The methods share no state and touch distinct entities, so their relative order
 * does not matter, but they only shape the model when invoked while it is being built.
 */
namespace LBAnalyzerEFCore
{
	using System.ComponentModel.DataAnnotations.Schema;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.ChangeTracking;
	public partial class LbEntity : DbContext
	{

		/// <summary>
		/// Maps SYS_TOOLS; the same six-call shape repeats in every method below, so a change to
		/// the key or audit-column conventions has to be made in each of them to keep the tables
		/// consistent.
		/// </summary>
		private void SYS_TOOLSMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_TOOLS>().ToTable("SYS_TOOLS", "dbo");
			// ValueGeneratedOnAdd with a SQL default means EF leaves the key out of the INSERT
			// while it still holds its CLR default, an empty GUID, and reads the generated value
			// back afterwards; for example, adding a SYS_TOOLS without setting the ID yields a
			// sequential GUID from the server, while an explicitly assigned GUID is sent as is.
			modelBuilder.Entity<SYS_TOOLS>().Property(x => x.SYS_TOOLS_ID).HasColumnName("SYS_TOOLS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			// The datetime column type stores values rounded to roughly three milliseconds, so a
			// DateTime read back can differ slightly from the one written.
			modelBuilder.Entity<SYS_TOOLS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			// CHG_DATE is generated only on insert: on later updates EF sends whatever value the
			// entity holds, so the change timestamp is not refreshed unless the application sets
			// it.
			modelBuilder.Entity<SYS_TOOLS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			// ValueGeneratedNever makes EF always send the entity's value, so the acting user has
			// to be assigned in code before saving; this mapping declares no database default for
			// it.
			modelBuilder.Entity<SYS_TOOLS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TOOLS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			// The key is given by property name, so the string must match the mapped property
			// exactly; a mismatch throws when the model is built, not at compile time.
			modelBuilder.Entity<SYS_TOOLS>().HasKey(new [] {"SYS_TOOLS_ID"});
		}
		private void SYS_TOOLSDICTIONARYMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().ToTable("SYS_TOOLSDICTIONARY", "dbo");
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().Property(x => x.SYS_TOOLSDICTIONARY_ID).HasColumnName("SYS_TOOLSDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TOOLSDICTIONARY>().HasKey(new [] {"SYS_TOOLSDICTIONARY_ID"});
		}
		private void SYS_TOOLSSCHEMAMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().ToTable("SYS_TOOLSSCHEMA", "dbo");
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().Property(x => x.SYS_TOOLSSCHEMA_ID).HasColumnName("SYS_TOOLSSCHEMA_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TOOLSSCHEMA>().HasKey(new [] {"SYS_TOOLSSCHEMA_ID"});
		}
		/// <summary>
		/// SYS_TRACELOG differs from the other mappings only in marking all four audit columns as
		/// required.
		/// </summary>
		private void SYS_TRACELOGMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_TRACELOG>().ToTable("SYS_TRACELOG", "dbo");
			modelBuilder.Entity<SYS_TRACELOG>().Property(x => x.SYS_TRACELOG_ID).HasColumnName("SYS_TRACELOG_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			// IsRequired makes these columns non-nullable in the model, so a trace row whose date
			// or user properties are null cannot be saved, whereas the other tables leave
			// nullability to the property types.
			modelBuilder.Entity<SYS_TRACELOG>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TRACELOG>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedNever();
			modelBuilder.Entity<SYS_TRACELOG>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TRACELOG>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedNever();
			modelBuilder.Entity<SYS_TRACELOG>().HasKey(new [] {"SYS_TRACELOG_ID"});
		}
		private void SYS_TRANSLATIONMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_TRANSLATION>().ToTable("SYS_TRANSLATION", "dbo");
			modelBuilder.Entity<SYS_TRANSLATION>().Property(x => x.SYS_TRANSLATION_ID).HasColumnName("SYS_TRANSLATION_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_TRANSLATION>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TRANSLATION>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_TRANSLATION>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TRANSLATION>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_TRANSLATION>().HasKey(new [] {"SYS_TRANSLATION_ID"});
		}
		private void SYS_UNITSMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_UNITS>().ToTable("SYS_UNITS", "dbo");
			modelBuilder.Entity<SYS_UNITS>().Property(x => x.SYS_UNITS_ID).HasColumnName("SYS_UNITS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_UNITS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_UNITS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_UNITS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_UNITS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_UNITS>().HasKey(new [] {"SYS_UNITS_ID"});
		}
		private void SYS_USERGROUPMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<SYS_USERGROUP>().ToTable("SYS_USERGROUP", "dbo");
			modelBuilder.Entity<SYS_USERGROUP>().Property(x => x.SYS_USERGROUP_ID).HasColumnName("SYS_USERGROUP_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_USERGROUP>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_USERGROUP>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_USERGROUP>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_USERGROUP>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_USERGROUP>().HasKey(new [] {"SYS_USERGROUP_ID"});
		}
		private void SYS_USERSETTINGSMapping(ModelBuilder modelBuilder)
		{
			// Table and schema names are passed explicitly, so renaming the entity class does not
			// change the table it maps to.
			modelBuilder.Entity<SYS_USERSETTINGS>().ToTable("SYS_USERSETTINGS", "dbo");
			modelBuilder.Entity<SYS_USERSETTINGS>().Property(x => x.SYS_USERSETTINGS_ID).HasColumnName("SYS_USERSETTINGS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<SYS_USERSETTINGS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_USERSETTINGS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<SYS_USERSETTINGS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<SYS_USERSETTINGS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			// As in every method here, the primary key is only this GUID column; no composite key
			// over user or setting columns is declared in this mapping.
			modelBuilder.Entity<SYS_USERSETTINGS>().HasKey(new [] {"SYS_USERSETTINGS_ID"});
		}
	}
}
