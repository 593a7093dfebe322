/*
 * Maps seven entity classes onto SQL Server tables in the dbo schema through the EF Core fluent
 * API, with one private method per entity and all of them writing into the same ModelBuilder. Each
 * method follows the same pattern. It binds the table, sets up a uniqueidentifier primary key
 * filled by newsequentialid(), and adds two datetime audit columns defaulting to getutcdate() plus
 * two uniqueidentifier user columns the database never fills. The methods configure different
 * entity types, so their order among themselves does not matter. Each one has to run while the
 * model is being built for its mapping to take effect.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using System.Linq.Expressions;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Registers the table, column types, database defaults and key for
        /// STAMM_DGTEMPLATEKPMATRIX; the sibling methods below repeat these rules for their own
        /// entities.
        /// </summary>
        void STAMM_DGTEMPLATEKPMATRIXMapping(ModelBuilder modelBuilder)
        {
            // Names the schema explicitly, so the entity maps to dbo.STAMM_DGTEMPLATEKPMATRIX
            // whatever the connection's default schema is.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().ToTable("STAMM_DGTEMPLATEKPMATRIX","dbo");
            // With ValueGeneratedOnAdd plus a SQL default, EF leaves the column out of the INSERT
            // while the property still holds Guid.Empty, then reads back the value SQL Server
            // generated. For example, a new row added with an empty ID is stored with a
            // newsequentialid() value, and that value lands in the tracked entity after
            // SaveChanges. A non-empty ID set by the caller is sent as given instead.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().Property(x => x.STAMM_DGTEMPLATEKPMATRIX_ID).HasColumnName(@"STAMM_DGTEMPLATEKPMATRIX_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            // The SQL datetime type cannot store DateTime's CLR default of year 1. Because the
            // property counts as unset in that state, EF omits it and getutcdate() fills it rather
            // than the insert failing on range.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            // Generation applies on insert only. On later updates EF writes whatever CHG_DATE
            // holds, and the getutcdate() default is not applied again, so the caller has to set
            // it to record a change time.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            // ValueGeneratedNever means EF always sends the property's value, including on insert,
            // and the database supplies nothing here. An unset REC_USER is therefore written as
            // its CLR default.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is given by property name as a string, so a name that does not match a
            // mapped property fails when the model is built rather than at compile time.
            modelBuilder.Entity<STAMM_DGTEMPLATEKPMATRIX>().HasKey(@"STAMM_DGTEMPLATEKPMATRIX_ID");
        }
        void STAMM_DGTEXTMODULEMapping(ModelBuilder modelBuilder)
        {
            // The table keeps the entity's own name in dbo, following the same convention as every
            // mapping in this file.
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().ToTable("STAMM_DGTEXTMODULE","dbo");
            // Same key behaviour as the matrix entity: a Guid.Empty ID on insert is replaced by a
            // database-generated sequential GUID.
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().Property(x => x.STAMM_DGTEXTMODULE_ID).HasColumnName(@"STAMM_DGTEXTMODULE_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key string must stay in step with the property configured above if either is
            // renamed.
            modelBuilder.Entity<STAMM_DGTEXTMODULE>().HasKey(@"STAMM_DGTEXTMODULE_ID");
        }
        void STAMM_DGTEXTWDHMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_DGTEXTWDH>().ToTable("STAMM_DGTEXTWDH","dbo");
            // The ID is required and generated by the database on insert unless the caller sets a
            // non-empty GUID.
            modelBuilder.Entity<STAMM_DGTEXTWDH>().Property(x => x.STAMM_DGTEXTWDH_ID).HasColumnName(@"STAMM_DGTEXTWDH_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTWDH>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTWDH>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DGTEXTWDH>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // CHG_USER is never generated, so each update writes the value the application placed
            // on the entity.
            modelBuilder.Entity<STAMM_DGTEXTWDH>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_DGTEXTWDH>().HasKey(@"STAMM_DGTEXTWDH_ID");
        }
        void STAMM_DICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_DICTIONARY>().ToTable("STAMM_DICTIONARY","dbo");
            // Dictionary rows get their sequential GUID key from SQL Server when inserted with an
            // empty ID.
            modelBuilder.Entity<STAMM_DICTIONARY>().Property(x => x.STAMM_DICTIONARY_ID).HasColumnName(@"STAMM_DICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DICTIONARY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DICTIONARY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_DICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_DICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_DICTIONARY>().HasKey(@"STAMM_DICTIONARY_ID");
        }
        void STAMM_FIRMAMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_FIRMA>().ToTable("STAMM_FIRMA","dbo");
            // The company table's key follows the same insert-time generation as every other
            // entity here.
            modelBuilder.Entity<STAMM_FIRMA>().Property(x => x.STAMM_FIRMA_ID).HasColumnName(@"STAMM_FIRMA_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_FIRMA>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // Defines STAMM_FIRMA_ID as the single-column primary key used by EF for tracking and
            // updates.
            modelBuilder.Entity<STAMM_FIRMA>().HasKey(@"STAMM_FIRMA_ID");
        }
        void STAMM_FIRMA_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().ToTable("STAMM_FIRMA_CUSTOMDEFINITION","dbo");
            // Custom definition rows receive a database-generated sequential key when their ID is
            // left empty.
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().Property(x => x.STAMM_FIRMA_CUSTOMDEFINITION_ID).HasColumnName(@"STAMM_FIRMA_CUSTOMDEFINITION_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMDEFINITION>().HasKey(@"STAMM_FIRMA_CUSTOMDEFINITION_ID");
        }
        void STAMM_FIRMA_CUSTOMVALUEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().ToTable("STAMM_FIRMA_CUSTOMVALUE","dbo");
            // Custom value rows follow the identical key pattern: an empty GUID is omitted and
            // later read back from the database.
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().Property(x => x.STAMM_FIRMA_CUSTOMVALUE_ID).HasColumnName(@"STAMM_FIRMA_CUSTOMVALUE_ID").HasColumnType("uniqueidentifier").IsRequired().HasDefaultValueSql(@"newsequentialid()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            // As with the other entities, CHG_DATE is only defaulted on insert and is not
            // refreshed by the database on update.
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql(@"getutcdate()").ValueGeneratedOnAdd();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // Completes the last mapping by declaring its GUID key, matching the column configured
            // above.
            modelBuilder.Entity<STAMM_FIRMA_CUSTOMVALUE>().HasKey(@"STAMM_FIRMA_CUSTOMVALUE_ID");
        }
    }
}
