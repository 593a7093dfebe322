/*
 * Maps six entity classes to SQL Server tables in the dbo schema, one method per entity, each
 * configuring table and column names, store types, database defaults and the primary key on the
 * ModelBuilder it is given. All six tables follow one pattern: a uniqueidentifier key filled by
 * newsequentialid() on insert, REC_DATE and CHG_DATE filled by getutcdate() on insert, and
 * REC_USER and CHG_USER always written from the entity. The methods share no state beyond the
 * builder and each touches a different entity type, so they can run in any order during model
 * building.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Configures SYS_BENUTZER, the widest mapping here: besides the shared key and audit
        /// columns it fixes lengths and types for USERNAME, STAMM_KONTAKT_ID, USERID, LASTLOGIN,
        /// VIEWONLY and LOGIN_CHECKSUM.
        /// </summary>
        void SYS_BENUTZERMapping(ModelBuilder modelBuilder)
            {
                // Pins the table to schema dbo explicitly, so a different default schema on the
                // context or connection does not move it.
                modelBuilder.Entity<SYS_BENUTZER>().ToTable("SYS_BENUTZER", "dbo");
                // With ValueGeneratedOnAdd and a SQL default, an entity whose key is still
                // Guid.Empty gets its value from newsequentialid() on INSERT, and EF reads it
                // back. A key set beforehand is sent as is. IsRequired makes the column NOT NULL.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.SYS_BENUTZER_ID)
                    .HasColumnName("SYS_BENUTZER_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // nvarchar(50) caps USERNAME at 50 characters; SQL Server rejects a longer value
                // on save. ValueGeneratedNever means EF always sends the entity's value, including
                // null.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.USERNAME)
                    .HasColumnName("USERNAME")
                    .HasColumnType("nvarchar(50)")
                    .HasMaxLength(50)
                    .ValueGeneratedNever();
                // A plain uniqueidentifier with no default; whatever the entity holds is stored
                // unchanged.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.STAMM_KONTAKT_ID)
                    .HasColumnName("STAMM_KONTAKT_ID")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // USERID is limited to 11 characters, so a 12-character value fails at the
                // database on insert or update.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.USERID)
                    .HasColumnName("USERID")
                    .HasColumnType("nvarchar(11)")
                    .HasMaxLength(11)
                    .ValueGeneratedNever();
                // SQL datetime only covers dates from the year 1753 on and rounds to about 3 ms.
                // getutcdate() fills it with UTC time only when an inserted row leaves it at its
                // default.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Configured exactly like REC_DATE, so the default applies on insert only. Nothing
                // in this mapping changes CHG_DATE when a row is updated; the value comes from the
                // entity.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // The audit user columns have no default and are never generated, so a caller must
                // set them for them to be stored.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Same rule as REC_USER: stored as the entity holds it.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Stored as SQL datetime with no default, so the year-1753 lower bound applies to
                // any value written here.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.LASTLOGIN)
                    .HasColumnName("LASTLOGIN")
                    .HasColumnType("datetime")
                    .ValueGeneratedNever();
                // Mapped as a 32-bit int column with no default.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.VIEWONLY)
                    .HasColumnName("VIEWONLY")
                    .HasColumnType("int")
                    .ValueGeneratedNever();
                // nvarchar(100) limits LOGIN_CHECKSUM to 100 characters.
                modelBuilder.Entity<SYS_BENUTZER>()
                    .Property(x => x.LOGIN_CHECKSUM)
                    .HasColumnName("LOGIN_CHECKSUM")
                    .HasColumnType("nvarchar(100)")
                    .HasMaxLength(100)
                    .ValueGeneratedNever();
        
                // The key is named with an underscore, so EF Core's Id or TypeNameId convention
                // does not find it. This explicit single-member key is needed for the entity to
                // have a primary key.
                modelBuilder.Entity<SYS_BENUTZER>().HasKey(x=> new {x.SYS_BENUTZER_ID});
            }

        /// <summary>
        /// SYS_BENUTZERGRP maps only the shared columns: the sequential GUID key plus the four
        /// audit columns.
        /// </summary>
        void SYS_BENUTZERGRPMapping(ModelBuilder modelBuilder)
            {
                // Same dbo schema as the other tables in this file.
                modelBuilder.Entity<SYS_BENUTZERGRP>().ToTable("SYS_BENUTZERGRP", "dbo");
                // Key generation works as for SYS_BENUTZER: the database fills it when the entity
                // leaves it empty.
                modelBuilder.Entity<SYS_BENUTZERGRP>()
                    .Property(x => x.SYS_BENUTZERGRP_ID)
                    .HasColumnName("SYS_BENUTZERGRP_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // UTC insert timestamp from getutcdate(), kept only when the entity does not
                // supply a value.
                modelBuilder.Entity<SYS_BENUTZERGRP>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Filled on insert only; later updates store whatever the entity carries.
                modelBuilder.Entity<SYS_BENUTZERGRP>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // No default, so it stays null unless the caller sets it.
                modelBuilder.Entity<SYS_BENUTZERGRP>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Same as REC_USER: no database default.
                modelBuilder.Entity<SYS_BENUTZERGRP>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
        
                // Single-column key; the underscore name again rules out convention-based key
                // discovery.
                modelBuilder.Entity<SYS_BENUTZERGRP>().HasKey(x=> new {x.SYS_BENUTZERGRP_ID});
            }

        /// <summary>
        /// SYS_CODES adds DATAGRP, SPRACHE, LFD and DEVAL to the shared key and audit columns.
        /// </summary>
        void SYS_CODESMapping(ModelBuilder modelBuilder)
            {
                // Table SYS_CODES in schema dbo.
                modelBuilder.Entity<SYS_CODES>().ToTable("SYS_CODES", "dbo");
                // Sequential GUID key filled by the database on insert when left empty.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.SYS_CODES_ID)
                    .HasColumnName("SYS_CODES_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // DATAGRP is limited to 50 characters.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.DATAGRP)
                    .HasColumnName("DATAGRP")
                    .HasColumnType("nvarchar(50)")
                    .HasMaxLength(50)
                    .ValueGeneratedNever();
                // SPRACHE is limited to 15 characters.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.SPRACHE)
                    .HasColumnName("SPRACHE")
                    .HasColumnType("nvarchar(15)")
                    .HasMaxLength(15)
                    .ValueGeneratedNever();
                // An int column with no default; the entity's value is always sent.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.LFD)
                    .HasColumnName("LFD")
                    .HasColumnType("int")
                    .ValueGeneratedNever();
                // Insert-only UTC default, as in the other tables.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Insert-only default; updates do not touch it through this mapping.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // DEVAL is limited to 100 characters.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.DEVAL)
                    .HasColumnName("DEVAL")
                    .HasColumnType("nvarchar(100)")
                    .HasMaxLength(100)
                    .ValueGeneratedNever();
                // Always written from the entity; no default.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Always written from the entity; no default.
                modelBuilder.Entity<SYS_CODES>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
        
                // The explicit key is required for the same naming reason as the other entities.
                modelBuilder.Entity<SYS_CODES>().HasKey(x=> new {x.SYS_CODES_ID});
            }

        /// <summary>
        /// SYS_CODES_MAPPING maps only the key and the four audit columns.
        /// </summary>
        void SYS_CODES_MAPPINGMapping(ModelBuilder modelBuilder)
            {
                // Table SYS_CODES_MAPPING in schema dbo.
                modelBuilder.Entity<SYS_CODES_MAPPING>().ToTable("SYS_CODES_MAPPING", "dbo");
                // newsequentialid() only runs when EF omits the key from the INSERT, that is,
                // while the key is still empty.
                modelBuilder.Entity<SYS_CODES_MAPPING>()
                    .Property(x => x.SYS_CODES_MAPPING_ID)
                    .HasColumnName("SYS_CODES_MAPPING_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // Insert-only UTC timestamp.
                modelBuilder.Entity<SYS_CODES_MAPPING>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Insert-only default; nothing here changes it on update.
                modelBuilder.Entity<SYS_CODES_MAPPING>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // No default is configured.
                modelBuilder.Entity<SYS_CODES_MAPPING>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // No default is configured.
                modelBuilder.Entity<SYS_CODES_MAPPING>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
        
                // Single GUID primary key.
                modelBuilder.Entity<SYS_CODES_MAPPING>().HasKey(x=> new {x.SYS_CODES_MAPPING_ID});
            }

        /// <summary>
        /// SYS_COMPLEMENTTABLES follows the minimal pattern: the key plus the audit columns.
        /// </summary>
        void SYS_COMPLEMENTTABLESMapping(ModelBuilder modelBuilder)
            {
                // Table SYS_COMPLEMENTTABLES in schema dbo.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>().ToTable("SYS_COMPLEMENTTABLES", "dbo");
                // Database-generated sequential GUID key, NOT NULL.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>()
                    .Property(x => x.SYS_COMPLEMENTTABLES_ID)
                    .HasColumnName("SYS_COMPLEMENTTABLES_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // getutcdate() applies only on insert.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Insert-only default, like REC_DATE.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Taken from the entity as is.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Taken from the entity as is.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
        
                // Declares the underscore-named ID as the primary key.
                modelBuilder.Entity<SYS_COMPLEMENTTABLES>().HasKey(x=> new {x.SYS_COMPLEMENTTABLES_ID});
            }

        /// <summary>
        /// SYS_CUSTOMCLAIMS repeats the minimal pattern; it is the last mapping in this file.
        /// </summary>
        void SYS_CUSTOMCLAIMSMapping(ModelBuilder modelBuilder)
            {
                // Table SYS_CUSTOMCLAIMS in schema dbo.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>().ToTable("SYS_CUSTOMCLAIMS", "dbo");
                // Same sequential GUID key setup as every other table here.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>()
                    .Property(x => x.SYS_CUSTOMCLAIMS_ID)
                    .HasColumnName("SYS_CUSTOMCLAIMS_ID")
                    .HasColumnType("uniqueidentifier")
                    .HasDefaultValueSql("newsequentialid()")
                    .IsRequired(true)
                    .ValueGeneratedOnAdd();
                // UTC insert timestamp with a datetime store type.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>()
                    .Property(x => x.REC_DATE)
                    .HasColumnName("REC_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Insert-only default; the entity supplies the value on updates.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>()
                    .Property(x => x.CHG_DATE)
                    .HasColumnName("CHG_DATE")
                    .HasColumnType("datetime")
                    .HasDefaultValueSql("getutcdate()")
                    .ValueGeneratedOnAdd();
                // Never generated; null unless the caller sets it.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>()
                    .Property(x => x.REC_USER)
                    .HasColumnName("REC_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
                // Never generated; null unless the caller sets it.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>()
                    .Property(x => x.CHG_USER)
                    .HasColumnName("CHG_USER")
                    .HasColumnType("uniqueidentifier")
                    .ValueGeneratedNever();
        
                // Explicit primary key on SYS_CUSTOMCLAIMS_ID.
                modelBuilder.Entity<SYS_CUSTOMCLAIMS>().HasKey(x=> new {x.SYS_CUSTOMCLAIMS_ID});
            }

    }
}
