/*
 * Registers EF Core mappings for seven entity types, placing each in a same-named table of the dbo
 * schema. Every method follows one pattern on the ModelBuilder it receives: table, a GUID primary
 * key generated by the database, two UTC timestamps defaulted by the database on insert, and two
 * user id columns the application must supply. Because the class is partial, these methods add to
 * the same model as the rest of the context. The database schema has to match these column names
 * and types, or queries fail at run time.
 */
using System.Linq.Expressions;
using System.Data.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace LBAnalyzerEFCore
{
  public partial class LbEntity : DbContext
  {
    /// <summary>
    /// Maps SYS_CUSTOMIZEAVAILABLE. Every later method in this class repeats this shape, so a
    /// change to the key or audit-column rules here usually has to be made in all of them.
    /// </summary>
    private void SYS_CUSTOMIZEAVAILABLEMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().ToTable("SYS_CUSTOMIZEAVAILABLE", "dbo");
      // The key is a required GUID filled in by the database. While the property still holds
      // Guid.Empty, EF Core leaves it out of the INSERT and reads the generated value back
      // afterwards. newsequentialid() yields increasing GUIDs on one server, so new rows land at
      // the end of the key index.
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().Property(x => x.SYS_CUSTOMIZEAVAILABLE_ID).HasColumnName(@"SYS_CUSTOMIZEAVAILABLE_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      // The database sets this only on insert, in UTC, and only when the property holds its
      // default value; a non-default DateTime is sent as is. The datetime column type rounds to
      // about 3 ms, so a value read back can differ slightly from the one written.
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      // Although the name suggests changes, this column gets its default only when the row is
      // inserted. Nothing in this mapping refreshes it on update, so code that modifies a row must
      // set it.
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      // ValueGeneratedNever makes EF Core always send the property's value, so an unset property
      // is written as its default rather than filled in by the database. The same holds for
      // CHG_USER on the next line.
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      // HasKey names the property by string, so renaming the key property without changing this
      // literal breaks model building at run time, not compilation.
      modelBuilder.Entity<SYS_CUSTOMIZEAVAILABLE>().HasKey(@"SYS_CUSTOMIZEAVAILABLE_ID");
    }

    /// <summary>
    /// Maps SYS_CUSTOMIZEKP with the same key, timestamp and user-column rules as the first
    /// mapping.
    /// </summary>
    private void SYS_CUSTOMIZEKPMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().ToTable("SYS_CUSTOMIZEKP", "dbo");
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().Property(x => x.SYS_CUSTOMIZEKP_ID).HasColumnName(@"SYS_CUSTOMIZEKP_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      // The string must equal the key property's name exactly, as in every mapping here.
      modelBuilder.Entity<SYS_CUSTOMIZEKP>().HasKey(@"SYS_CUSTOMIZEKP_ID");
    }

    /// <summary>
    /// Maps SYS_CUSTOMIZEPO in the same way: a database-generated sequential GUID key, insert-only
    /// UTC timestamps and caller-set user ids.
    /// </summary>
    private void SYS_CUSTOMIZEPOMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().ToTable("SYS_CUSTOMIZEPO", "dbo");
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().Property(x => x.SYS_CUSTOMIZEPO_ID).HasColumnName(@"SYS_CUSTOMIZEPO_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMIZEPO>().HasKey(@"SYS_CUSTOMIZEPO_ID");
    }

    /// <summary>
    /// Maps SYS_CUSTOMLOCALISATION with the shared pattern; its CHG_DATE likewise changes only when
    /// the caller sets it.
    /// </summary>
    private void SYS_CUSTOMLOCALISATIONMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().ToTable("SYS_CUSTOMLOCALISATION", "dbo");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().Property(x => x.SYS_CUSTOMLOCALISATION_ID).HasColumnName(@"SYS_CUSTOMLOCALISATION_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMLOCALISATION>().HasKey(@"SYS_CUSTOMLOCALISATION_ID");
    }

    /// <summary>
    /// Maps SYS_CUSTOMLOCALISATIONKP with the shared pattern. Its key column name is the longest
    /// here, so it is the first to check if the database truncates or renames columns.
    /// </summary>
    private void SYS_CUSTOMLOCALISATIONKPMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().ToTable("SYS_CUSTOMLOCALISATIONKP", "dbo");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().Property(x => x.SYS_CUSTOMLOCALISATIONKP_ID).HasColumnName(@"SYS_CUSTOMLOCALISATIONKP_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMLOCALISATIONKP>().HasKey(@"SYS_CUSTOMLOCALISATIONKP_ID");
    }

    /// <summary>
    /// Maps SYS_CUSTOMQUERIES with the same pattern, including the key read back after each insert.
    /// </summary>
    private void SYS_CUSTOMQUERIESMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().ToTable("SYS_CUSTOMQUERIES", "dbo");
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().Property(x => x.SYS_CUSTOMQUERIES_ID).HasColumnName(@"SYS_CUSTOMQUERIES_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_CUSTOMQUERIES>().HasKey(@"SYS_CUSTOMQUERIES_ID");
    }

    /// <summary>
    /// Maps SYS_DATABASEPERMISSION with the shared pattern. As elsewhere, REC_USER and CHG_USER are
    /// stored exactly as the caller sets them.
    /// </summary>
    private void SYS_DATABASEPERMISSIONMapping(ModelBuilder modelBuilder)
    {
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().ToTable("SYS_DATABASEPERMISSION", "dbo");
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().Property(x => x.SYS_DATABASEPERMISSION_ID).HasColumnName(@"SYS_DATABASEPERMISSION_ID").HasColumnType(@"uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType(@"datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType(@"uniqueidentifier").ValueGeneratedNever();
      modelBuilder.Entity<SYS_DATABASEPERMISSION>().HasKey(@"SYS_DATABASEPERMISSION_ID");
    }
  }
}
