/*
 * Configures how seven entity types map onto SQL Server tables in the dbo schema, with one private
 * method per entity adding its setup to the ModelBuilder it receives. Every method follows the
 * same pattern: an explicit table name, a GUID primary key the database fills with
 * newsequentialid() on insert, creation and change timestamps defaulted with getutcdate(), and two
 * user GUID columns the application must supply. The methods share no state beyond the builder,
 * and each touches only its own entity, so their relative order does not matter.
 */
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace LBAnalyzerEFCore;

public partial class LbEntity : DbContext
{



           
/// <summary>
/// Maps FO_MERKMALDEF; the table name is given explicitly, so renaming the CLR class leaves the
/// table name unchanged.
/// </summary>
private void FO_MERKMALDEFMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALDEF>().ToTable("FO_MERKMALDEF","dbo");

// ValueGeneratedOnAdd with a SQL default means EF leaves the key out of the INSERT while it still
// holds Guid.Empty and reads the server value back after SaveChanges; a key set to any other GUID
// is inserted as given. newsequentialid() yields increasing values on one server, which keeps new
// rows at the end of the key index.
modelBuilder.Entity<FO_MERKMALDEF>().Property(x => x.FO_MERKMALDEF_ID).HasColumnName(@"FO_MERKMALDEF_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
// The datetime column type keeps about 3 ms precision and rejects values before 1753, so a
// DateTime left at its CLR minimum must be skipped by the default path or the insert fails.
modelBuilder.Entity<FO_MERKMALDEF>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
// Generated only on add, so EF fills CHG_DATE at insert time but never refreshes it on update;
// code that changes a row must set it itself.
modelBuilder.Entity<FO_MERKMALDEF>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
// ValueGeneratedNever makes EF send whatever value the property holds on every insert, so the
// caller has to assign the user GUID before saving.
modelBuilder.Entity<FO_MERKMALDEF>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALDEF>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
// The key is named by string, so renaming the property without changing this text makes model
// building fail, because no property matches.
modelBuilder.Entity<FO_MERKMALDEF>().HasKey(@"FO_MERKMALDEF_ID");
}
        
/// <summary>
/// Same mapping pattern for FO_MERKMALDEFDICTIONARY, with its own GUID key column.
/// </summary>
private void FO_MERKMALDEFDICTIONARYMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().ToTable("FO_MERKMALDEFDICTIONARY","dbo");

// A key left empty gets a server-side sequential GUID here as well, read back into the entity
// after saving.
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().Property(x => x.FO_MERKMALDEFDICTIONARY_ID).HasColumnName(@"FO_MERKMALDEFDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALDEFDICTIONARY>().HasKey(@"FO_MERKMALDEFDICTIONARY_ID");
}
        
/// <summary>
/// Maps FO_MERKMALGRP onto its dbo table using the shared column layout.
/// </summary>
private void FO_MERKMALGRPMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALGRP>().ToTable("FO_MERKMALGRP","dbo");

modelBuilder.Entity<FO_MERKMALGRP>().Property(x => x.FO_MERKMALGRP_ID).HasColumnName(@"FO_MERKMALGRP_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
modelBuilder.Entity<FO_MERKMALGRP>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
// CHG_DATE again gets its default only when the row is inserted.
modelBuilder.Entity<FO_MERKMALGRP>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALGRP>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALGRP>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALGRP>().HasKey(@"FO_MERKMALGRP_ID");
}
        
/// <summary>
/// Maps FO_MERKMALGRPDICTIONARY using the same key and audit column rules.
/// </summary>
private void FO_MERKMALGRPDICTIONARYMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().ToTable("FO_MERKMALGRPDICTIONARY","dbo");

modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().Property(x => x.FO_MERKMALGRPDICTIONARY_ID).HasColumnName(@"FO_MERKMALGRPDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
// REC_USER and CHG_USER have no database default, so they are written exactly as set in the
// entity.
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALGRPDICTIONARY>().HasKey(@"FO_MERKMALGRPDICTIONARY_ID");
}
        
/// <summary>
/// Maps FO_MERKMALLOGAT with the same layout; any change to the audit column rules has to be
/// repeated in each method.
/// </summary>
private void FO_MERKMALLOGATMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALLOGAT>().ToTable("FO_MERKMALLOGAT","dbo");

modelBuilder.Entity<FO_MERKMALLOGAT>().Property(x => x.FO_MERKMALLOGAT_ID).HasColumnName(@"FO_MERKMALLOGAT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
modelBuilder.Entity<FO_MERKMALLOGAT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGAT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGAT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALLOGAT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
// Primary key on the generated GUID column, named by string as in the other methods.
modelBuilder.Entity<FO_MERKMALLOGAT>().HasKey(@"FO_MERKMALLOGAT_ID");
}
        
/// <summary>
/// Maps FO_MERKMALLOGBM, following the same table, key and audit column setup.
/// </summary>
private void FO_MERKMALLOGBMMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALLOGBM>().ToTable("FO_MERKMALLOGBM","dbo");

modelBuilder.Entity<FO_MERKMALLOGBM>().Property(x => x.FO_MERKMALLOGBM_ID).HasColumnName(@"FO_MERKMALLOGBM_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
// On insert, REC_DATE takes the server's UTC time from getutcdate() unless the entity already
// holds a non-default value.
modelBuilder.Entity<FO_MERKMALLOGBM>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGBM>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGBM>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALLOGBM>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALLOGBM>().HasKey(@"FO_MERKMALLOGBM_ID");
}
        
/// <summary>
/// Maps FO_MERKMALLOGBT, the last of the seven entities configured here.
/// </summary>
private void FO_MERKMALLOGBTMapping(ModelBuilder modelBuilder)
{
modelBuilder.Entity<FO_MERKMALLOGBT>().ToTable("FO_MERKMALLOGBT","dbo");

// Required and database-generated, so a new entity with an empty key still saves and receives its
// sequential GUID.
modelBuilder.Entity<FO_MERKMALLOGBT>().Property(x => x.FO_MERKMALLOGBT_ID).HasColumnName(@"FO_MERKMALLOGBT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql(@"newsequentialid()");
modelBuilder.Entity<FO_MERKMALLOGBT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGBT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql(@"getutcdate()");
modelBuilder.Entity<FO_MERKMALLOGBT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
modelBuilder.Entity<FO_MERKMALLOGBT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
// The key string must match the property name exactly for the model to build.
modelBuilder.Entity<FO_MERKMALLOGBT>().HasKey(@"FO_MERKMALLOGBT_ID");
}
}
