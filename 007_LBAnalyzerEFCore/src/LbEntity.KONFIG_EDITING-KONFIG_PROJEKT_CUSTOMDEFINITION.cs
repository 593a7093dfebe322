/*
 * Maps seven configuration tables in the dbo schema onto their entity classes for EF Core, with
 * one private method per table, each taking the ModelBuilder the context builds its model with.
 * Every method follows the same pattern: a table name, a uniqueidentifier key the database fills
 * with newsequentialid(), two datetime audit columns the database fills with getutcdate() on
 * insert, and two uniqueidentifier audit columns the application must supply. The methods share no
 * state and do not call one another. Each takes effect only if it runs while the model is being
 * built, and their order does not matter because each touches a different entity.
 */
using Microsoft.EntityFrameworkCore;
namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        #region Mapping KONFIG_EDITING
        /// <summary>
        /// Configures KONFIG_EDITING; the same column rules recur in the six methods below, so a
        /// change meant for every table's audit columns has to be made in each method.
        /// </summary>
        private void KONFIG_EDITINGMapping(ModelBuilder modelBuilder)
        {
            // The schema is given explicitly, so the table resolves to dbo.KONFIG_EDITING whatever
            // the connection's default schema is.
            modelBuilder.Entity<KONFIG_EDITING>().ToTable("KONFIG_EDITING", "dbo");
            // ValueGeneratedOnAdd plus the SQL default means that when a new entity's key still
            // holds the empty Guid, EF leaves the column out of the INSERT and reads back the
            // value newsequentialid() produced. A key set in code is sent as is. newsequentialid()
            // yields increasing values on a given server, which keeps new rows near the end of the
            // key index.
            modelBuilder.Entity<KONFIG_EDITING>().Property(x => x.KONFIG_EDITING_ID).HasColumnName(@"KONFIG_EDITING_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            // The default fills REC_DATE only at insert, and only when the property still holds
            // its default (null or DateTime.MinValue, depending on its type). The value is UTC, so
            // code comparing against it should use UTC times. datetime stores to roughly 3 ms
            // steps, so a DateTime written from code can read back slightly rounded.
            modelBuilder.Entity<KONFIG_EDITING>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // Configured exactly like REC_DATE, so it is filled at insert only; on an update EF
            // writes whatever CHG_DATE holds, and the database default plays no part.
            modelBuilder.Entity<KONFIG_EDITING>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // ValueGeneratedNever makes EF always send the property's value, so the code creating
            // the row must set REC_USER itself; nothing in this mapping fills it.
            modelBuilder.Entity<KONFIG_EDITING>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // Same rule for CHG_USER: it keeps whatever value the saving code gives it, on inserts
            // and updates alike.
            modelBuilder.Entity<KONFIG_EDITING>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The key is named by string rather than by lambda, so it must match the property name
            // above exactly, and a rename of the property is not caught by the compiler.
            modelBuilder.Entity<KONFIG_EDITING>().HasKey(@"KONFIG_EDITING_ID");
        }
        #endregion
        #region Mapping KONFIG_ENTRY
        /// <summary>
        /// KONFIG_ENTRY gets the same layout: a database-generated key, insert-only UTC dates and
        /// caller-set user columns.
        /// </summary>
        private void KONFIG_ENTRYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_ENTRY>().ToTable("KONFIG_ENTRY", "dbo");
            modelBuilder.Entity<KONFIG_ENTRY>().Property(x => x.KONFIG_ENTRY_ID).HasColumnName(@"KONFIG_ENTRY_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_ENTRY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_ENTRY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_ENTRY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_ENTRY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The string key name must stay in step with the KONFIG_ENTRY_ID property configured
            // above.
            modelBuilder.Entity<KONFIG_ENTRY>().HasKey(@"KONFIG_ENTRY_ID");
        }
        #endregion
        #region Mapping KONFIG_FAVORITEBELEG
        /// <summary>
        /// KONFIG_FAVORITEBELEG follows the identical pattern; only table, key and entity names
        /// differ.
        /// </summary>
        private void KONFIG_FAVORITEBELEGMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().ToTable("KONFIG_FAVORITEBELEG", "dbo");
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().Property(x => x.KONFIG_FAVORITEBELEG_ID).HasColumnName(@"KONFIG_FAVORITEBELEG_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_FAVORITEBELEG>().HasKey(@"KONFIG_FAVORITEBELEG_ID");
        }
        #endregion
        #region Mapping KONFIG_FAVORITEPROJEKT
        /// <summary>
        /// KONFIG_FAVORITEPROJEKT follows the identical pattern; only table, key and entity names
        /// differ.
        /// </summary>
        private void KONFIG_FAVORITEPROJEKTMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().ToTable("KONFIG_FAVORITEPROJEKT", "dbo");
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().Property(x => x.KONFIG_FAVORITEPROJEKT_ID).HasColumnName(@"KONFIG_FAVORITEPROJEKT_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_FAVORITEPROJEKT>().HasKey(@"KONFIG_FAVORITEPROJEKT_ID");
        }
        #endregion
        #region Mapping KONFIG_MATERIALDATA
        /// <summary>
        /// KONFIG_MATERIALDATA follows the identical pattern; only table, key and entity names
        /// differ.
        /// </summary>
        private void KONFIG_MATERIALDATAMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_MATERIALDATA>().ToTable("KONFIG_MATERIALDATA", "dbo");
            modelBuilder.Entity<KONFIG_MATERIALDATA>().Property(x => x.KONFIG_MATERIALDATA_ID).HasColumnName(@"KONFIG_MATERIALDATA_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_MATERIALDATA>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_MATERIALDATA>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_MATERIALDATA>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_MATERIALDATA>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_MATERIALDATA>().HasKey(@"KONFIG_MATERIALDATA_ID");
        }
        #endregion
        #region Mapping KONFIG_PROJEKT
        /// <summary>
        /// KONFIG_PROJEKT follows the identical pattern; only table, key and entity names differ.
        /// </summary>
        private void KONFIG_PROJEKTMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_PROJEKT>().ToTable("KONFIG_PROJEKT", "dbo");
            modelBuilder.Entity<KONFIG_PROJEKT>().Property(x => x.KONFIG_PROJEKT_ID).HasColumnName(@"KONFIG_PROJEKT_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_PROJEKT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_PROJEKT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_PROJEKT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROJEKT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROJEKT>().HasKey(@"KONFIG_PROJEKT_ID");
        }
        #endregion
        #region Mapping KONFIG_PROJEKT_CUSTOMDEFINITION
        /// <summary>
        /// KONFIG_PROJEKT_CUSTOMDEFINITION follows the identical pattern, with its key column named
        /// after the full table name.
        /// </summary>
        private void KONFIG_PROJEKT_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().ToTable("KONFIG_PROJEKT_CUSTOMDEFINITION", "dbo");
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().Property(x => x.KONFIG_PROJEKT_CUSTOMDEFINITION_ID).HasColumnName(@"KONFIG_PROJEKT_CUSTOMDEFINITION_ID").HasColumnType("uniqueidentifier").ValueGeneratedOnAdd().IsRequired().HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            // As in the other tables, CHG_DATE is set by the database on insert only and must be
            // updated by the saving code afterwards.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
            // The string key name must match KONFIG_PROJEKT_CUSTOMDEFINITION_ID as configured
            // above.
            modelBuilder.Entity<KONFIG_PROJEKT_CUSTOMDEFINITION>().HasKey(@"KONFIG_PROJEKT_CUSTOMDEFINITION_ID");
        }
        #endregion
    }
}
