/*
 * Configures how seven entity types map to their tables in the dbo schema of a SQL Server
 * database. Each private method takes the ModelBuilder it is given and fixes the table name, the
 * column names and types, and the primary key for one entity. Every key is a uniqueidentifier
 * filled by newsequentialid() on insert, and each REC_DATE and CHG_DATE column is stamped with
 * getutcdate() on insert. Nothing in this file calls these methods, so they only take effect if
 * they are run on the ModelBuilder while the model is being built.
 */
#nullable disable
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Maps STAMM_IMAGES. Its key and audit columns follow the same pattern that every other
        /// method here repeats.
        /// </summary>
        private void STAMM_IMAGESMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_IMAGES>().ToTable("STAMM_IMAGES", "dbo");
            // Because of ValueGeneratedOnAdd with a default SQL, EF leaves the column out of the
            // INSERT when the property still holds Guid.Empty, then reads back the value the
            // server created. For example, adding a new STAMM_IMAGES without setting its ID
            // produces a row whose ID comes from newsequentialid(), and that ID is copied back
            // onto the tracked entity.
            modelBuilder.Entity<STAMM_IMAGES>().Property(x => x.STAMM_IMAGES_ID).HasColumnName(@"STAMM_IMAGES_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<STAMM_IMAGES>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            // CHG_DATE is generated only on add, so an UPDATE sends whatever value the entity
            // holds. The change date moves only if code sets it. The SQL datetime type also
            // rejects dates before the year 1753.
            modelBuilder.Entity<STAMM_IMAGES>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            // ValueGeneratedNever makes EF always send the property's current value, so callers
            // must set REC_USER and CHG_USER themselves.
            modelBuilder.Entity<STAMM_IMAGES>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_IMAGES>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is named by a string, so it must match the property name exactly. A mismatch
            // is only detected when the model is built, not at compile time.
            modelBuilder.Entity<STAMM_IMAGES>().HasKey(new[] { "STAMM_IMAGES_ID" });
        }

        /// <summary>
        /// Maps STAMM_KONTAKT. It adds two length-limited name columns and an integer column to the
        /// shared key and audit layout.
        /// </summary>
        private void STAMM_KONTAKTMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_KONTAKT>().ToTable("STAMM_KONTAKT", "dbo");
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.STAMM_KONTAKT_ID).HasColumnName(@"STAMM_KONTAKT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The length of 80 is recorded in the model, and the column is created as
            // nvarchar(80). A longer string still reaches SQL Server on save, where the insert or
            // update fails rather than being cut short.
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.NAME).HasColumnName(@"NAME").HasColumnType("nvarchar(80)").HasMaxLength(80).ValueGeneratedNever();
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.VORNAME).HasColumnName(@"VORNAME").HasColumnType("nvarchar(80)").HasMaxLength(80).ValueGeneratedNever();
            // BUSIFIELD is a plain int that EF never generates, so a new entity stores whatever
            // the property holds at save time.
            modelBuilder.Entity<STAMM_KONTAKT>().Property(x => x.BUSIFIELD).HasColumnName(@"BUSIFIELD").HasColumnType("int").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_KONTAKT>().HasKey(new[] { "STAMM_KONTAKT_ID" });
        }

        /// <summary>
        /// Maps STAMM_MATERIALDATA with only the key and the four audit columns, exactly like
        /// STAMM_IMAGES.
        /// </summary>
        private void STAMM_MATERIALDATAMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_MATERIALDATA>().ToTable("STAMM_MATERIALDATA", "dbo");
            modelBuilder.Entity<STAMM_MATERIALDATA>().Property(x => x.STAMM_MATERIALDATA_ID).HasColumnName(@"STAMM_MATERIALDATA_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<STAMM_MATERIALDATA>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_MATERIALDATA>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_MATERIALDATA>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_MATERIALDATA>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_MATERIALDATA>().HasKey(new[] { "STAMM_MATERIALDATA_ID" });
        }

        /// <summary>
        /// Maps STAMM_PRODGRP with only the shared key and audit columns.
        /// </summary>
        private void STAMM_PRODGRPMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_PRODGRP>().ToTable("STAMM_PRODGRP", "dbo");
            // newsequentialid() produces increasing GUIDs on one server, which keeps new keys
            // ordered in the index. Code that assigns its own non-empty GUID bypasses this
            // default.
            modelBuilder.Entity<STAMM_PRODGRP>().Property(x => x.STAMM_PRODGRP_ID).HasColumnName(@"STAMM_PRODGRP_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<STAMM_PRODGRP>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_PRODGRP>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_PRODGRP>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_PRODGRP>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_PRODGRP>().HasKey(new[] { "STAMM_PRODGRP_ID" });
        }

        /// <summary>
        /// Maps STAMM_TEMPLATES with the shared key and audit columns and nothing else.
        /// </summary>
        private void STAMM_TEMPLATESMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_TEMPLATES>().ToTable("STAMM_TEMPLATES", "dbo");
            modelBuilder.Entity<STAMM_TEMPLATES>().Property(x => x.STAMM_TEMPLATES_ID).HasColumnName(@"STAMM_TEMPLATES_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            // REC_DATE holds UTC time from getutcdate(). Readers comparing it with local time must
            // convert it first.
            modelBuilder.Entity<STAMM_TEMPLATES>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_TEMPLATES>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_TEMPLATES>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_TEMPLATES>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_TEMPLATES>().HasKey(new[] { "STAMM_TEMPLATES_ID" });
        }

        /// <summary>
        /// Maps STAMM_TEXT with the same five columns and key as the other plain mappings here.
        /// </summary>
        private void STAMM_TEXTMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_TEXT>().ToTable("STAMM_TEXT", "dbo");
            modelBuilder.Entity<STAMM_TEXT>().Property(x => x.STAMM_TEXT_ID).HasColumnName(@"STAMM_TEXT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<STAMM_TEXT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_TEXT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<STAMM_TEXT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_TEXT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_TEXT>().HasKey(new[] { "STAMM_TEXT_ID" });
        }

        /// <summary>
        /// Maps SYS_APPLICATIONS. It also places the table explicitly in the dbo schema and uses
        /// the same generated key and audit columns.
        /// </summary>
        private void SYS_APPLICATIONSMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SYS_APPLICATIONS>().ToTable("SYS_APPLICATIONS", "dbo");
            modelBuilder.Entity<SYS_APPLICATIONS>().Property(x => x.SYS_APPLICATIONS_ID).HasColumnName(@"SYS_APPLICATIONS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
            modelBuilder.Entity<SYS_APPLICATIONS>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<SYS_APPLICATIONS>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
            modelBuilder.Entity<SYS_APPLICATIONS>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<SYS_APPLICATIONS>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is declared after the properties it names. HasKey only resolves the name
            // against the entity type, so the Property calls above do not have to come first for
            // it to work.
            modelBuilder.Entity<SYS_APPLICATIONS>().HasKey(new[] { "SYS_APPLICATIONS_ID" });
        }
    }
}
