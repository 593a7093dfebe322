/*
 * Configures Entity Framework Core model metadata for seven tables in the dbo schema, one private
 * method per entity class, all on the partial LbEntity context. Each method takes the
 * ModelBuilder, binds one entity to its same-named table, and sets up the same six columns: a GUID
 * key the database fills, two datetime audit stamps defaulting to the server's UTC time, and two
 * GUID user columns the application always supplies. The methods share no state and each touches
 * only its own entity type, so they can run in any order, as long as they run while the model is
 * being built.
 */
using LBAnalyzerEFCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Maps KONFIG_PROJEKT_CUSTOMVALUE; only the key and the five audit columns are configured
        /// here, so any other properties follow EF Core conventions.
        /// </summary>
        private void KONFIG_PROJEKT_CUSTOMVALUEMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            // Giving the schema explicitly pins the table to dbo even if the context's default
            // schema is changed elsewhere.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().ToTable("KONFIG_PROJEKT_CUSTOMVALUE", "dbo");
            // Because the value is generated on add with a SQL default, EF leaves the column out
            // of the INSERT when the Guid is still Guid.Empty and reads back the value that
            // newsequentialid() produced; a non-empty Guid set in code is sent as is.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().Property(x => x.KONFIG_PROJEKT_CUSTOMVALUE_ID).HasColumnName("KONFIG_PROJEKT_CUSTOMVALUE_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            // The default applies on insert only, and the SQL Server datetime type stores time to
            // roughly 3.33 ms, so a value like 12:00:00.001 comes back as 12:00:00.000.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // ValueGeneratedOnAdd covers inserts only; on later updates EF writes whatever
            // CHG_DATE the tracked entity holds, so keeping it current is up to the code that
            // modifies the row.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // ValueGeneratedNever means EF always sends the entity's value, so an unset Guid is
            // stored as Guid.Empty rather than being filled by the database.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // An anonymous type with a single member yields a single-column primary key,
            // equivalent to HasKey(t => t.KONFIG_PROJEKT_CUSTOMVALUE_ID).
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMVALUE>().HasKey(table => new {
                table.KONFIG_PROJEKT_CUSTOMVALUE_ID
            });
        }

        /// <summary>
        /// Maps KONFIG_PROTOKOLL with the same key and audit-column layout as the method above.
        /// </summary>
        private void KONFIG_PROTOKOLLMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_PROTOKOLL>().ToTable("KONFIG_PROTOKOLL", "dbo");
            // IsRequired makes the column non-nullable; the sequential default keeps new keys
            // ascending on one server, which limits index page splits compared with random GUIDs.
            modelBuilder.Entity<KONFIG_PROTOKOLL>().Property(x => x.KONFIG_PROTOKOLL_ID).HasColumnName("KONFIG_PROTOKOLL_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_PROTOKOLL>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_PROTOKOLL>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // Like the other user columns, REC_USER has no database default here, so inserts carry
            // the application's value.
            modelBuilder.Entity<KONFIG_PROTOKOLL>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROTOKOLL>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROTOKOLL>().HasKey(table => new {
                table.KONFIG_PROTOKOLL_ID
            });
        }

        /// <summary>
        /// Maps KONFIG_TEXT to its table with the shared key and audit layout.
        /// </summary>
        private void KONFIG_TEXTMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_TEXT>().ToTable("KONFIG_TEXT", "dbo");
            // The column type is set explicitly to uniqueidentifier so migrations and queries use
            // the SQL Server GUID type.
            modelBuilder.Entity<KONFIG_TEXT>().Property(x => x.KONFIG_TEXT_ID).HasColumnName("KONFIG_TEXT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            // Inserted rows get REC_DATE from getutcdate(), so stored stamps are UTC, not the
            // server's local time.
            modelBuilder.Entity<KONFIG_TEXT>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_TEXT>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_TEXT>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_TEXT>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_TEXT>().HasKey(table => new {
                table.KONFIG_TEXT_ID
            });
        }

        /// <summary>
        /// Maps KONFIG_TEXTBELEG; the configuration matches the other KONFIG entities column for
        /// column.
        /// </summary>
        private void KONFIG_TEXTBELEGMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_TEXTBELEG>().ToTable("KONFIG_TEXTBELEG", "dbo");
            // A new entity whose key is left at Guid.Empty receives its ID from the database when
            // SaveChanges runs, and the key property is updated after the insert.
            modelBuilder.Entity<KONFIG_TEXTBELEG>().Property(x => x.KONFIG_TEXTBELEG_ID).HasColumnName("KONFIG_TEXTBELEG_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_TEXTBELEG>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_TEXTBELEG>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_TEXTBELEG>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_TEXTBELEG>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key must be declared after the key property is configured in this pattern only
            // for readability; EF applies the whole model at once.
            modelBuilder.Entity<KONFIG_TEXTBELEG>().HasKey(table => new {
                table.KONFIG_TEXTBELEG_ID
            });
        }

        /// <summary>
        /// Maps KONFIG_TEXTPROJEKT to its table in dbo.
        /// </summary>
        private void KONFIG_TEXTPROJEKTMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().ToTable("KONFIG_TEXTPROJEKT", "dbo");
            // Same generated-key setup as the other entities: the sequential GUID default applies
            // only when no key is supplied.
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().Property(x => x.KONFIG_TEXTPROJEKT_ID).HasColumnName("KONFIG_TEXTPROJEKT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // REC_USER and CHG_USER are both application-supplied, so an insert must set them to
            // record who created and changed the row.
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_TEXTPROJEKT>().HasKey(table => new {
                table.KONFIG_TEXTPROJEKT_ID
            });
        }

        /// <summary>
        /// Maps STAMM_ATTRDEF, the first of the two STAMM entities, using the identical column
        /// layout.
        /// </summary>
        private void STAMM_ATTRDEFMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_ATTRDEF>().ToTable("STAMM_ATTRDEF", "dbo");
            // The key is database-generated on insert, so code that needs the ID before saving
            // must assign a Guid itself.
            modelBuilder.Entity<STAMM_ATTRDEF>().Property(x => x.STAMM_ATTRDEF_ID).HasColumnName("STAMM_ATTRDEF_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_ATTRDEF>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_ATTRDEF>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_ATTRDEF>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_ATTRDEF>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // Single-member anonymous type, so STAMM_ATTRDEF_ID alone is the primary key.
            modelBuilder.Entity<STAMM_ATTRDEF>().HasKey(table => new {
                table.STAMM_ATTRDEF_ID
            });
        }

        /// <summary>
        /// Maps STAMM_ATTRDEFDICTIONARY; no relationship to STAMM_ATTRDEF is configured here.
        /// </summary>
        private void STAMM_ATTRDEFDICTIONARYMapping(Microsoft.EntityFrameworkCore.ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().ToTable("STAMM_ATTRDEFDICTIONARY", "dbo");
            // The key column is non-nullable and filled by newsequentialid() when left empty on
            // insert.
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().Property(x => x.STAMM_ATTRDEFDICTIONARY_ID).HasColumnName("STAMM_ATTRDEFDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // CHG_DATE starts equal to the insert time via getutcdate() and changes later only
            // through values written from code.
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // Declares the single-column primary key for the dictionary table.
            modelBuilder.Entity<STAMM_ATTRDEFDICTIONARY>().HasKey(table => new {
                table.STAMM_ATTRDEFDICTIONARY_ID
            });
        }
    }
}
