/*
 * Maps seven entity classes onto same-named SQL Server tables in the dbo schema, with one private
 * method per entity that takes the shared ModelBuilder and applies the same pattern. Every mapping
 * sets up a uniqueidentifier primary key that the database fills with newsequentialid(). It also
 * sets two datetime audit columns that default to getutcdate() on insert, and two uniqueidentifier
 * audit columns that the application must supply. The methods touch no state besides the builder
 * and do not depend on each other, so their order is free, but all must run while the EF Core
 * model is being built, before it is first used.
 */
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.EntityFrameworkCore;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// The six methods below repeat these steps for STAMM_ATTRRANGEVAL with only the entity,
        /// table and key names changed, so a change to the key or audit pattern has to be made in
        /// every one of them.
        /// </summary>
        private void STAMM_ATTRRANGEVALMapping(ModelBuilder modelBuilder)
        {
            // Naming the schema explicitly sends reads and writes to dbo.STAMM_ATTRRANGEVAL
            // whatever the default schema of the connecting user is.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>().ToTable("STAMM_ATTRRANGEVAL", "dbo");
            // With ValueGeneratedOnAdd plus a SQL default, an insert whose key still holds its CLR
            // default omits the column, SQL Server fills it from newsequentialid(), and EF reads
            // the new value back into the entity. A key set beforehand is sent as-is.
            // newsequentialid() is allowed only as a column default and yields GUIDs that ascend
            // on one machine, so new rows land near the end of the key index.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .Property(x => x.STAMM_ATTRRANGEVAL_ID)
                .HasColumnName("STAMM_ATTRRANGEVAL_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            // getutcdate() returns UTC, not local time: a row inserted at 14:00 local time in a
            // UTC+2 zone stores 12:00. The datetime type rounds to steps of about 3 ms and cannot
            // hold years before 1753, so an explicitly assigned earlier date fails on insert.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            // Because CHG_DATE is generated on add only, the getutcdate() default applies just on
            // insert. On update EF writes whatever value the entity holds, and nothing in this
            // mapping refreshes it.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            // ValueGeneratedNever makes EF always send the entity's REC_USER value, and no default
            // is set here, so code that creates a row must fill it itself.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            // CHG_USER follows the same rule and is written exactly as held in the entity on both
            // insert and update.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            // The key is named by a string rather than a lambda, so the compiler does not check
            // it; it must keep matching the STAMM_ATTRRANGEVAL_ID property configured above.
            modelBuilder.Entity<STAMM_ATTRRANGEVAL>()
                .HasKey("STAMM_ATTRRANGEVAL_ID");
        }

        /// <summary>
        /// STAMM_ATTRRANGEVALDICTIONARY gets the identical layout; this method sets up no
        /// navigation or foreign key linking it to STAMM_ATTRRANGEVAL.
        /// </summary>
        private void STAMM_ATTRRANGEVALDICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>().ToTable("STAMM_ATTRRANGEVALDICTIONARY", "dbo");
            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .Property(x => x.STAMM_ATTRRANGEVALDICTIONARY_ID)
                .HasColumnName("STAMM_ATTRRANGEVALDICTIONARY_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            // HasColumnType("datetime") overrides EF Core's usual datetime2 mapping for DateTime,
            // so migrations create datetime columns and parameters carry that type and its 1753
            // lower bound.
            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRRANGEVALDICTIONARY>()
                .HasKey("STAMM_ATTRRANGEVALDICTIONARY_ID");
        }

        /// <summary>
        /// STAMM_ATTRVAL is configured with the same five columns and string-named key as the
        /// mappings above.
        /// </summary>
        private void STAMM_ATTRVALMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_ATTRVAL>().ToTable("STAMM_ATTRVAL", "dbo");
            // EF leaves the key out of the INSERT and expects the table to fill it, so the
            // existing table must really carry a newsequentialid() default. Without one the insert
            // writes NULL into the key column and fails.
            modelBuilder.Entity<STAMM_ATTRVAL>()
                .Property(x => x.STAMM_ATTRVAL_ID)
                .HasColumnName("STAMM_ATTRVAL_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVAL>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVAL>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVAL>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRVAL>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRVAL>()
                .HasKey("STAMM_ATTRVAL_ID");
        }

        /// <summary>
        /// STAMM_ATTRVALDICTIONARY repeats the pattern; any relation to STAMM_ATTRVAL would have to
        /// be declared separately.
        /// </summary>
        private void STAMM_ATTRVALDICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>().ToTable("STAMM_ATTRVALDICTIONARY", "dbo");
            // IsRequired marks the key column NOT NULL for migrations, matching its role as the
            // primary key.
            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .Property(x => x.STAMM_ATTRVALDICTIONARY_ID)
                .HasColumnName("STAMM_ATTRVALDICTIONARY_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_ATTRVALDICTIONARY>()
                .HasKey("STAMM_ATTRVALDICTIONARY_ID");
        }

        /// <summary>
        /// STAMM_BASE uses the same mapping, so its rows also get database-made GUID keys and UTC
        /// insert timestamps.
        /// </summary>
        private void STAMM_BASEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BASE>().ToTable("STAMM_BASE", "dbo");
            // Each call to Entity<STAMM_BASE>() returns a builder for the same entity type, so the
            // separate chained blocks add to one configuration rather than replacing each other.
            modelBuilder.Entity<STAMM_BASE>()
                .Property(x => x.STAMM_BASE_ID)
                .HasColumnName("STAMM_BASE_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_BASE>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_BASE>()
                .HasKey("STAMM_BASE_ID");
        }

        /// <summary>
        /// STAMM_BASE_CUSTOMDEFINITION is mapped like STAMM_BASE, and this method does not declare
        /// any link between the two tables.
        /// </summary>
        private void STAMM_BASE_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>().ToTable("STAMM_BASE_CUSTOMDEFINITION", "dbo");
            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .Property(x => x.STAMM_BASE_CUSTOMDEFINITION_ID)
                .HasColumnName("STAMM_BASE_CUSTOMDEFINITION_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            // As in the other mappings, REC_DATE and CHG_DATE start equal on insert because both
            // take getutcdate() from the same statement.
            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_BASE_CUSTOMDEFINITION>()
                .HasKey("STAMM_BASE_CUSTOMDEFINITION_ID");
        }

        /// <summary>
        /// STAMM_BASE_CUSTOMVALUE is the last of the seven mappings here and follows the same
        /// steps.
        /// </summary>
        private void STAMM_BASE_CUSTOMVALUEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>().ToTable("STAMM_BASE_CUSTOMVALUE", "dbo");
            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .Property(x => x.STAMM_BASE_CUSTOMVALUE_ID)
                .HasColumnName("STAMM_BASE_CUSTOMVALUE_ID")
                .HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired()
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .Property(x => x.REC_DATE)
                .HasColumnName("REC_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .Property(x => x.CHG_DATE)
                .HasColumnName("CHG_DATE")
                .HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();

            // Both user columns are ValueGeneratedNever, so a caller that leaves them unset stores
            // whatever the entity holds.
            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .Property(x => x.REC_USER)
                .HasColumnName("REC_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .Property(x => x.CHG_USER)
                .HasColumnName("CHG_USER")
                .HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();

            // The string must match the STAMM_BASE_CUSTOMVALUE_ID property name exactly, as in the
            // other key declarations.
            modelBuilder.Entity<STAMM_BASE_CUSTOMVALUE>()
                .HasKey("STAMM_BASE_CUSTOMVALUE_ID");
        }
    }
}
