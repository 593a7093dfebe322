/*
 * Configures how seven configuration entities map onto SQL Server tables in the dbo schema, with
 * one private method per entity that takes the shared ModelBuilder. Each method follows the same
 * sequence: it names the table, sets up a GUID primary key filled by the database with
 * newsequentialid(), sets insert-time UTC timestamps from getutcdate(), maps two user GUID columns
 * that the application writes itself, and finally declares the key. The methods touch only their
 * own entity through the builder passed in, so their relative order does not matter. They affect
 * the model only while it is still being built, before the context first uses it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        #region DbSets
        #endregion

        #region Entity Mappings


        /// <summary>
        /// Maps KONFIG_BELEG. The sibling methods below repeat this layout, changing only the
        /// entity type, table and key column, so a change to the audit columns has to be made in
        /// every method to keep the tables consistent.
        /// </summary>
        private void KONFIG_BELEGMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_BELEG>().ToTable("KONFIG_BELEG", "dbo");
            // The key is database-generated on add. An entity inserted with Guid.Empty is left out
            // of the INSERT column list, gets its value from newsequentialid(), and EF Core reads
            // that value back after SaveChanges. A non-empty GUID assigned by code is sent as is.
            modelBuilder.Entity<KONFIG_BELEG>().Property(x => x.KONFIG_BELEG_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_BELEG_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            // A REC_DATE left at its CLR default is omitted from the INSERT and filled by
            // getutcdate(). A value set by code is stored instead, and it must fit SQL Server's
            // datetime range and its roughly 3 ms precision.
            modelBuilder.Entity<KONFIG_BELEG>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            // CHG_DATE is also generated only on add. The default does not fire on UPDATE, so
            // after an edit the column keeps its insert time unless code assigns a new value.
            modelBuilder.Entity<KONFIG_BELEG>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            // ValueGeneratedNever makes EF Core always write whatever value the entity holds.
            // REC_USER is therefore exactly what the caller assigned, and this mapping gives it no
            // default to fall back on.
            modelBuilder.Entity<KONFIG_BELEG>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_BELEG>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // HasKey takes the property name as a string. Renaming the key property without
            // updating this string fails when the model is built, not at compile time.
            modelBuilder.Entity<KONFIG_BELEG>().HasKey(@"KONFIG_BELEG_ID");
        }

        private void KONFIG_BELEG_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().ToTable("KONFIG_BELEG_CUSTOMDEFINITION", "dbo");
            // Like every key here, the column is marked required, so a row can never be stored
            // without an identifier.
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().Property(x => x.KONFIG_BELEG_CUSTOMDEFINITION_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_BELEG_CUSTOMDEFINITION_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMDEFINITION>().HasKey(@"KONFIG_BELEG_CUSTOMDEFINITION_ID");
        }

        /// <summary>
        /// Maps KONFIG_BELEG_CUSTOMVALUE with the same audit layout. The table, key column and key
        /// property all carry the entity's own name.
        /// </summary>
        private void KONFIG_BELEG_CUSTOMVALUEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().ToTable("KONFIG_BELEG_CUSTOMVALUE", "dbo");
            // newsequentialid() yields GUIDs in ascending order on a given server, so new keys
            // tend to append to the key index rather than land at random positions.
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().Property(x => x.KONFIG_BELEG_CUSTOMVALUE_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_BELEG_CUSTOMVALUE_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_BELEG_CUSTOMVALUE>().HasKey(@"KONFIG_BELEG_CUSTOMVALUE_ID");
        }

        private void KONFIG_CALCULATIONDATAMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().ToTable("KONFIG_CALCULATIONDATA", "dbo");
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().Property(x => x.KONFIG_CALCULATIONDATA_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_CALCULATIONDATA_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            // Both timestamps are taken by the database at insert time in UTC. A new row therefore
            // starts with REC_DATE and CHG_DATE set together, and neither reflects local time.
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_CALCULATIONDATA>().HasKey(@"KONFIG_CALCULATIONDATA_ID");
        }

        private void KONFIG_DATAGLOBALMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().ToTable("KONFIG_DATAGLOBAL", "dbo");
            // HasColumnName repeats the property name. This means the C# property can be renamed
            // without changing the database column, as long as this string stays the same.
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().Property(x => x.KONFIG_DATAGLOBAL_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_DATAGLOBAL_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_DATAGLOBAL>().HasKey(@"KONFIG_DATAGLOBAL_ID");
        }

        private void KONFIG_DATALOCALMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_DATALOCAL>().ToTable("KONFIG_DATALOCAL", "dbo");
            modelBuilder.Entity<KONFIG_DATALOCAL>().Property(x => x.KONFIG_DATALOCAL_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_DATALOCAL_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DATALOCAL>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DATALOCAL>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            // CHG_USER is also never generated, so code that edits a row has to set it itself for
            // the column to change.
            modelBuilder.Entity<KONFIG_DATALOCAL>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_DATALOCAL>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_DATALOCAL>().HasKey(@"KONFIG_DATALOCAL_ID");
        }

        private void KONFIG_DICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_DICTIONARY>().ToTable("KONFIG_DICTIONARY", "dbo");
            // Because a SQL default is configured, EF Core treats this key as store-generated and
            // does not create a GUID on the client. The real value exists only after SaveChanges.
            modelBuilder.Entity<KONFIG_DICTIONARY>().Property(x => x.KONFIG_DICTIONARY_ID).IsRequired().HasDefaultValueSql(@"newsequentialid()").HasColumnName(@"KONFIG_DICTIONARY_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DICTIONARY>().Property(x => x.REC_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DICTIONARY>().Property(x => x.CHG_DATE).HasDefaultValueSql(@"getutcdate()").HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd();
            modelBuilder.Entity<KONFIG_DICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_DICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is declared after the property configuration in each method. EF Core accepts
            // this call in any position, so the order is only layout.
            modelBuilder.Entity<KONFIG_DICTIONARY>().HasKey(@"KONFIG_DICTIONARY_ID");
        }
        #endregion


    }
}
