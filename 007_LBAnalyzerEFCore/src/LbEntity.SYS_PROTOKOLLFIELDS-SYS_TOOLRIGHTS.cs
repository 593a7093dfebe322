/*
 * Maps seven entity classes onto SQL Server tables in the dbo schema. Each has its own private
 * method that takes the shared ModelBuilder and registers the table name, a key column and four
 * audit columns. The methods set up no relationships and touch no entity but their own, so they
 * can run in any order against one builder. Every table follows one pattern: a uniqueidentifier
 * key that the database fills with newsequentialid(), REC_DATE and CHG_DATE stamped with
 * getutcdate() on insert, and REC_USER and CHG_USER left entirely to application code.
 */
using Microsoft.EntityFrameworkCore;
namespace LBAnalyzerEFCore {
public partial class LbEntity : DbContext {
  void SYS_PROTOKOLLFIELDSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().ToTable("SYS_PROTOKOLLFIELDS", "dbo");
    // With ValueGeneratedOnAdd, EF leaves the key out of the INSERT while it still holds
    // Guid.Empty, lets SQL Server fill it from newsequentialid(), and reads the generated value
    // back into the entity. A non-empty Guid set in code is sent as it is. Sequential GUIDs keep
    // new rows at the end of the key index.
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().Property(x => x.SYS_PROTOKOLLFIELDS_ID).HasColumnName("SYS_PROTOKOLLFIELDS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    // The datetime column stores times in steps of about 3.33 ms and only from the year 1753 on. A
    // value of 12:00:00.001 comes back as 12:00:00.000, and a DateTime set explicitly to a year
    // before 1753 fails on save.
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // CHG_DATE has the same on-add default as REC_DATE, so the database stamps it only at insert.
    // An update leaves it unchanged unless code assigns a new value itself.
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // ValueGeneratedNever makes EF always write whatever the property holds, with no database
    // fallback, so the user ids must be set before SaveChanges.
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The key is named by a string, so renaming the property without changing this string makes
    // model building fail.
    modelBuilder.Entity<SYS_PROTOKOLLFIELDS>().HasKey(["SYS_PROTOKOLLFIELDS_ID"]);
  }
  /// <summary>
  /// Same layout as the mapping above; only the entity type, table name and key column differ.
  /// </summary>
  void SYS_SCRIPTSCOMPILATIONSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().ToTable("SYS_SCRIPTSCOMPILATIONS", "dbo");
    // The key is generated the same way as in the other mappings: it is omitted from the INSERT
    // while empty and read back after the insert.
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().Property(x => x.SYS_SCRIPTSCOMPILATIONS_ID).HasColumnName("SYS_SCRIPTSCOMPILATIONS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_SCRIPTSCOMPILATIONS>().HasKey(["SYS_SCRIPTSCOMPILATIONS_ID"]);
  }
  /// <summary>
  /// Follows the shared pattern unchanged, with the key column named after the table.
  /// </summary>
  void SYS_SCRIPTSKPMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_SCRIPTSKP>().ToTable("SYS_SCRIPTSKP", "dbo");
    modelBuilder.Entity<SYS_SCRIPTSKP>().Property(x => x.SYS_SCRIPTSKP_ID).HasColumnName("SYS_SCRIPTSKP_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_SCRIPTSKP>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // Stamped only on insert, like every CHG_DATE here.
    modelBuilder.Entity<SYS_SCRIPTSKP>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SCRIPTSKP>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_SCRIPTSKP>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_SCRIPTSKP>().HasKey(["SYS_SCRIPTSKP_ID"]);
  }
  /// <summary>
  /// Same shared pattern; the audit columns behave as described for the first mapping.
  /// </summary>
  void SYS_SCRIPTSTESTASSIGNMENTSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().ToTable("SYS_SCRIPTSTESTASSIGNMENTS", "dbo");
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().Property(x => x.SYS_SCRIPTSTESTASSIGNMENTS_ID).HasColumnName("SYS_SCRIPTSTESTASSIGNMENTS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // Not generated; application code supplies this value.
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_SCRIPTSTESTASSIGNMENTS>().HasKey(["SYS_SCRIPTSTESTASSIGNMENTS_ID"]);
  }
  /// <summary>
  /// Same shared pattern, applied to a separate table with its own key.
  /// </summary>
  void SYS_SCRIPTSVERSIONSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().ToTable("SYS_SCRIPTSVERSIONS", "dbo");
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().Property(x => x.SYS_SCRIPTSVERSIONS_ID).HasColumnName("SYS_SCRIPTSVERSIONS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // Not generated; application code supplies this value.
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_SCRIPTSVERSIONS>().HasKey(["SYS_SCRIPTSVERSIONS_ID"]);
  }
  /// <summary>
  /// Same shared pattern. No columns besides the key and audit fields are configured here, so any
  /// other properties fall back to EF conventions.
  /// </summary>
  void SYS_SETTINGSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_SETTINGS>().ToTable("SYS_SETTINGS", "dbo");
    modelBuilder.Entity<SYS_SETTINGS>().Property(x => x.SYS_SETTINGS_ID).HasColumnName("SYS_SETTINGS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_SETTINGS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // Stamped only on insert; code that changes a row must set CHG_DATE itself.
    modelBuilder.Entity<SYS_SETTINGS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_SETTINGS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_SETTINGS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_SETTINGS>().HasKey(["SYS_SETTINGS_ID"]);
  }
  /// <summary>
  /// Last mapping in this group, identical in shape to the others.
  /// </summary>
  void SYS_TOOLRIGHTSMapping(ModelBuilder modelBuilder) {
    modelBuilder.Entity<SYS_TOOLRIGHTS>().ToTable("SYS_TOOLRIGHTS", "dbo");
    modelBuilder.Entity<SYS_TOOLRIGHTS>().Property(x => x.SYS_TOOLRIGHTS_ID).HasColumnName("SYS_TOOLRIGHTS_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
    modelBuilder.Entity<SYS_TOOLRIGHTS>().Property(x => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    // Stamped only on insert, like the other CHG_DATE columns.
    modelBuilder.Entity<SYS_TOOLRIGHTS>().Property(x => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
    modelBuilder.Entity<SYS_TOOLRIGHTS>().Property(x => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    modelBuilder.Entity<SYS_TOOLRIGHTS>().Property(x => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
    // The string must match the key property's name exactly.
    modelBuilder.Entity<SYS_TOOLRIGHTS>().HasKey(["SYS_TOOLRIGHTS_ID"]);
  }
}
}
