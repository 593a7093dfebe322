/*
 * Maps seven system tables in the dbo schema onto entity types through the EF Core fluent API,
 * with one private mapping method per table, each taking the shared ModelBuilder. Each method
 * follows the same pattern: it binds the entity to its table, sets column names and SQL Server
 * types, configures a GUID primary key that the server fills on insert, and marks audit columns
 * for who and when a row was recorded or changed. The tables differ only in small ways:
 * SYS_GROUPRIGHTS takes both dates from the caller, and SYS_LOG adds length-limited text columns.
 */
using Microsoft.EntityFrameworkCore;
using System.Data.Common;

namespace LBAnalyzerEFCore
{
    /// <summary>
    /// entidades del sistema
    /// </summary>
    public partial class LbEntity : DbContext
    {
        #region Model


        #region SYS_DATAGROUP

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_DATAGROUPMapping(ModelBuilder modelBuilder)
        {
            // Setting the schema explicitly keeps the mapping to dbo.SYS_DATAGROUP regardless of
            // the connection user's default schema.
            modelBuilder.Entity<SYS_DATAGROUP>().ToTable("SYS_DATAGROUP", "dbo");
            // With ValueGeneratedOnAdd and a SQL default, an entity whose key is left at its CLR
            // default (Guid.Empty, or null if nullable) is inserted without this column, and EF
            // reads back the GUID that newsequentialid() produced. An explicitly set GUID is sent
            // as given. Sequential GUIDs keep new keys roughly in index order.
            modelBuilder.Entity<SYS_DATAGROUP>().Property(x => x.SYS_DATAGROUP_ID).HasColumnName("SYS_DATAGROUP_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            // getutcdate() only fills the column on INSERT when the property holds its default
            // value, so stored times are UTC, not server local time.
            modelBuilder.Entity<SYS_DATAGROUP>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // Because this is generated only on add, later updates do not refresh CHG_DATE from
            // the database; the stored value changes only if the entity's own value is modified
            // before saving.
            modelBuilder.Entity<SYS_DATAGROUP>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // ValueGeneratedNever means EF always sends whatever the entity holds, so the caller
            // is responsible for setting the recording user.
            modelBuilder.Entity<SYS_DATAGROUP>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_DATAGROUP>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is named by string, so renaming the SYS_DATAGROUP_ID property without
            // updating this name makes model building fail.
            modelBuilder.Entity<SYS_DATAGROUP>().HasKey(new[] { "SYS_DATAGROUP_ID" });
        }

        #endregion

        #region SYS_DATAGROUPDICTIONARY

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_DATAGROUPDICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().ToTable("SYS_DATAGROUPDICTIONARY", "dbo");
            // Same key pattern as SYS_DATAGROUP: the server generates a sequential GUID when the
            // key is left unset, and EF copies it back into the entity after SaveChanges.
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().Property(x => x.SYS_DATAGROUPDICTIONARY_ID).HasColumnName("SYS_DATAGROUPDICTIONARY_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // The default applies on insert only, so CHG_DATE equals REC_DATE for a new row until
            // application code changes it.
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The string key name must match the property name exactly for the model to build.
            modelBuilder.Entity<SYS_DATAGROUPDICTIONARY>().HasKey(new[] { "SYS_DATAGROUPDICTIONARY_ID" });
        }

        #endregion

        #region SYS_GROUPRIGHTS

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_GROUPRIGHTSMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_GROUPRIGHTS>().ToTable("SYS_GROUPRIGHTS", "dbo");
            modelBuilder.Entity<SYS_GROUPRIGHTS>().Property(x => x.SYS_GROUPRIGHTS_ID).HasColumnName("SYS_GROUPRIGHTS_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            // Unlike the other tables in this file, all four audit columns here have no default
            // and no generation, so every insert writes the entity's values as they stand.
            modelBuilder.Entity<SYS_GROUPRIGHTS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // No getutcdate() default exists here, so REC_DATE is whatever the application
            // supplies, including any time zone choice it makes.
            modelBuilder.Entity<SYS_GROUPRIGHTS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedNever();
            modelBuilder.Entity<SYS_GROUPRIGHTS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // CHG_DATE is likewise never generated and must be maintained by the caller on insert
            // and on update.
            modelBuilder.Entity<SYS_GROUPRIGHTS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedNever();
            modelBuilder.Entity<SYS_GROUPRIGHTS>().HasKey(new[] { "SYS_GROUPRIGHTS_ID" });
        }

        #endregion

        #region SYS_LEEGOOFIELD

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_LEEGOOFIELDMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_LEEGOOFIELD>().ToTable("SYS_LEEGOOFIELD", "dbo");
            // Key generation follows the shared pattern, so a newly added SYS_LEEGOOFIELD row gets
            // its GUID from the server unless one is set beforehand.
            modelBuilder.Entity<SYS_LEEGOOFIELD>().Property(x => x.SYS_LEEGOOFIELD_ID).HasColumnName("SYS_LEEGOOFIELD_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<SYS_LEEGOOFIELD>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The audit columns here are listed user-then-date, but the mapping of each one is
            // identical to SYS_DATAGROUP's, so order has no effect.
            modelBuilder.Entity<SYS_LEEGOOFIELD>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<SYS_LEEGOOFIELD>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_LEEGOOFIELD>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // Registering the key after the property means EF uses the GUID configured above,
            // including its server-side default.
            modelBuilder.Entity<SYS_LEEGOOFIELD>().HasKey(new[] { "SYS_LEEGOOFIELD_ID" });
        }

        #endregion

        #region SYS_LEEGOOTABLE

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_LEEGOOTABLEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_LEEGOOTABLE>().ToTable("SYS_LEEGOOTABLE", "dbo");
            // Same generated GUID key as the other system tables; an explicitly assigned non-empty
            // GUID overrides newsequentialid().
            modelBuilder.Entity<SYS_LEEGOOTABLE>().Property(x => x.SYS_LEEGOOTABLE_ID).HasColumnName("SYS_LEEGOOTABLE_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<SYS_LEEGOOTABLE>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // REC_DATE and CHG_DATE both get getutcdate() on insert, so a new row starts with two
            // UTC timestamps taken at that moment.
            modelBuilder.Entity<SYS_LEEGOOTABLE>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<SYS_LEEGOOTABLE>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_LEEGOOTABLE>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // Keyed by the single GUID column; no composite or alternate key is declared for this
            // table.
            modelBuilder.Entity<SYS_LEEGOOTABLE>().HasKey(new[] { "SYS_LEEGOOTABLE_ID" });
        }

        #endregion

        #region SYSLOG

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_LOGMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_LOG>().ToTable("SYS_LOG", "dbo");
            // Log rows use the same server-generated sequential GUID, so rows inserted later on
            // the same server usually sort after earlier ones by key.
            modelBuilder.Entity<SYS_LOG>().Property(x => x.SYS_LOG_ID).HasColumnName("SYS_LOG_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            // The column type and HasMaxLength both say 50 characters; a longer EVENT string is
            // not truncated by EF and is normally rejected by SQL Server when saved.
            modelBuilder.Entity<SYS_LOG>().Property(x => x.EVENT).HasColumnName("EVENT").HasColumnType("nvarchar(50)").ValueGeneratedNever().HasMaxLength(50);
            // DATA_1 holds up to 1000 Unicode characters. As with EVENT, longer text must be
            // shortened before saving or the insert fails.
            modelBuilder.Entity<SYS_LOG>().Property(x => x.DATA_1).HasColumnName("DATA_1").HasColumnType("nvarchar(1000)").ValueGeneratedNever().HasMaxLength(1000);
            modelBuilder.Entity<SYS_LOG>().Property(x => x.DATA_2).HasColumnName("DATA_2").HasColumnType("nvarchar(1000)").ValueGeneratedNever().HasMaxLength(1000);
            // REC_DATE is filled in UTC by the server when the log row is inserted without a
            // value.
            modelBuilder.Entity<SYS_LOG>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<SYS_LOG>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // The user columns are never generated, so a log entry has a recording user only if
            // the caller sets it.
            modelBuilder.Entity<SYS_LOG>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_LOG>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_LOG>().HasKey(new[] { "SYS_LOG_ID" });
        }

        #endregion

        #region SYS_PROFILE

        /// <summary>
        /// Mapping to a table
        /// </summary>
        /// <param name="modelBuilder">The model builder</param>
        private void SYS_PROFILEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_PROFILE>().ToTable("SYS_PROFILE", "dbo");
            // SYS_PROFILE uses the same key configuration, so new profiles get a server-generated
            // sequential GUID when the key is left unset.
            modelBuilder.Entity<SYS_PROFILE>().Property(x => x.SYS_PROFILE_ID).HasColumnName("SYS_PROFILE_ID").IsRequired().HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<SYS_PROFILE>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // As elsewhere, CHG_DATE is defaulted only on insert and is not updated automatically
            // on later saves.
            modelBuilder.Entity<SYS_PROFILE>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<SYS_PROFILE>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_PROFILE>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key name is passed as a string and must match the SYS_PROFILE_ID property for
            // the model to build.
            modelBuilder.Entity<SYS_PROFILE>().HasKey(new[] { "SYS_PROFILE_ID" });
        }

        #endregion
        #endregion // Model
    }
}
