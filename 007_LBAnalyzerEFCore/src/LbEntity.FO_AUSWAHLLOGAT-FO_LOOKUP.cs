/*
 * Maps seven entity types of the LbEntity context to same-named tables in the dbo schema, with one
 * private method per type that takes the ModelBuilder it configures. Every method follows the same
 * pattern: a GUID primary key filled by the database with newsequentialid() on insert, creation
 * and change timestamps that default to getutcdate() on insert, and two user GUID columns that the
 * application has to supply itself. The methods share no state besides the builder passed in and
 * do not call each other, so their relative order does not matter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;


namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Configures FO_AUSWAHLLOGAT. The same shape is repeated in each mapping method below, so
        /// a column change meant for all tables has to be made in every one of them.
        /// </summary>
        private void FO_AUSWAHLLOGATMapping(ModelBuilder modelBuilder)
        {
            // The schema is given explicitly, so the table resolves to dbo.FO_AUSWAHLLOGAT
            // whatever the connection's default schema is.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().ToTable("FO_AUSWAHLLOGAT", "dbo");
            // Because the key is ValueGeneratedOnAdd with a SQL default, EF Core leaves it out of
            // the INSERT while the property still holds the CLR default, then reads back the GUID
            // the server produced. A key that code sets explicitly is sent as is. In SQL Server,
            // newsequentialid() is valid only as a column default.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().Property((FO_AUSWAHLLOGAT x) => x.FO_AUSWAHLLOGAT_ID).HasColumnName("FO_AUSWAHLLOGAT_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            // Example: a new entity whose REC_DATE is still default(DateTime) is inserted without
            // that column, so the server stores the current UTC time. This also keeps the year-1
            // CLR default, which is outside the datetime range that starts in 1753, from being
            // sent.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().Property((FO_AUSWAHLLOGAT x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            // CHG_DATE is generated only on add, so it starts out equal to the insert time. On
            // later updates EF sends whatever value the property holds, and the database default
            // does not apply again.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().Property((FO_AUSWAHLLOGAT x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            // ValueGeneratedNever makes EF always write the property's current value, including
            // its default, and nothing in this mapping fills it in.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().Property((FO_AUSWAHLLOGAT x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            // Follows the same rule as REC_USER: the application has to set the user who last
            // changed the row.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().Property((FO_AUSWAHLLOGAT x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            // The anonymous-type selector declares a single-column key. Adding a second member to
            // it would make the key composite.
            modelBuilder.Entity<FO_AUSWAHLLOGAT>().HasKey((FO_AUSWAHLLOGAT x) => new{x.FO_AUSWAHLLOGAT_ID});
        }

        /// <summary>
        /// FO_CONFIGURATOR uses the same column set and generation rules as FO_AUSWAHLLOGAT: a
        /// sequential key generated by the server, UTC timestamps set on insert, and user ids
        /// supplied by the caller.
        /// </summary>
        private void FO_CONFIGURATORMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_CONFIGURATOR>().ToTable("FO_CONFIGURATOR", "dbo");
            // Keys from newsequentialid() increase from one insert to the next on a server, so new
            // rows are appended to the key's index in order instead of being scattered the way
            // random GUIDs are.
            modelBuilder.Entity<FO_CONFIGURATOR>().Property((FO_CONFIGURATOR x) => x.FO_CONFIGURATOR_ID).HasColumnName("FO_CONFIGURATOR_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_CONFIGURATOR>().Property((FO_CONFIGURATOR x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_CONFIGURATOR>().Property((FO_CONFIGURATOR x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_CONFIGURATOR>().Property((FO_CONFIGURATOR x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_CONFIGURATOR>().Property((FO_CONFIGURATOR x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_CONFIGURATOR>().HasKey((FO_CONFIGURATOR x) => new{x.FO_CONFIGURATOR_ID});
        }

        /// <summary>
        /// FO_CONFIGURATORKP follows the same pattern, with FO_CONFIGURATORKP_ID as its key column.
        /// </summary>
        private void FO_CONFIGURATORKPMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_CONFIGURATORKP>().ToTable("FO_CONFIGURATORKP", "dbo");
            modelBuilder.Entity<FO_CONFIGURATORKP>().Property((FO_CONFIGURATORKP x) => x.FO_CONFIGURATORKP_ID).HasColumnName("FO_CONFIGURATORKP_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_CONFIGURATORKP>().Property((FO_CONFIGURATORKP x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            // As with the other tables, the database sets the change timestamp only when the row
            // is inserted.
            modelBuilder.Entity<FO_CONFIGURATORKP>().Property((FO_CONFIGURATORKP x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_CONFIGURATORKP>().Property((FO_CONFIGURATORKP x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_CONFIGURATORKP>().Property((FO_CONFIGURATORKP x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_CONFIGURATORKP>().HasKey((FO_CONFIGURATORKP x) => new{x.FO_CONFIGURATORKP_ID});
        }

        /// <summary>
        /// FO_FORMEL gets the identical mapping. Only the table name and the key column differ.
        /// </summary>
        private void FO_FORMELMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_FORMEL>().ToTable("FO_FORMEL", "dbo");
            modelBuilder.Entity<FO_FORMEL>().Property((FO_FORMEL x) => x.FO_FORMEL_ID).HasColumnName("FO_FORMEL_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_FORMEL>().Property((FO_FORMEL x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            // The datetime type stores time in steps of about 3.33 ms, so a value read back can
            // differ slightly from a DateTime assigned in code.
            modelBuilder.Entity<FO_FORMEL>().Property((FO_FORMEL x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_FORMEL>().Property((FO_FORMEL x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_FORMEL>().Property((FO_FORMEL x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_FORMEL>().HasKey((FO_FORMEL x) => new{x.FO_FORMEL_ID});
        }

        /// <summary>
        /// FO_GUIDEFS is mapped with the same key, timestamp and user columns as the tables above.
        /// </summary>
        private void FO_GUIDEFSMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_GUIDEFS>().ToTable("FO_GUIDEFS", "dbo");
            modelBuilder.Entity<FO_GUIDEFS>().Property((FO_GUIDEFS x) => x.FO_GUIDEFS_ID).HasColumnName("FO_GUIDEFS_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFS>().Property((FO_GUIDEFS x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFS>().Property((FO_GUIDEFS x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFS>().Property((FO_GUIDEFS x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            // The database gives no default here, so a row saved without an explicit CHG_USER
            // value gets the property's default written to it.
            modelBuilder.Entity<FO_GUIDEFS>().Property((FO_GUIDEFS x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_GUIDEFS>().HasKey((FO_GUIDEFS x) => new{x.FO_GUIDEFS_ID});
        }

        /// <summary>
        /// FO_GUIDEFSDICTIONARY repeats the pattern, with FO_GUIDEFSDICTIONARY_ID as its generated
        /// key.
        /// </summary>
        private void FO_GUIDEFSDICTIONARYMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().ToTable("FO_GUIDEFSDICTIONARY", "dbo");
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().Property((FO_GUIDEFSDICTIONARY x) => x.FO_GUIDEFSDICTIONARY_ID).HasColumnName("FO_GUIDEFSDICTIONARY_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().Property((FO_GUIDEFSDICTIONARY x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().Property((FO_GUIDEFSDICTIONARY x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().Property((FO_GUIDEFSDICTIONARY x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().Property((FO_GUIDEFSDICTIONARY x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            // Because the key is generated on add, EF tracks a new instance under a temporary key
            // until SaveChanges reads back the server value.
            modelBuilder.Entity<FO_GUIDEFSDICTIONARY>().HasKey((FO_GUIDEFSDICTIONARY x) => new{x.FO_GUIDEFSDICTIONARY_ID});
        }

        /// <summary>
        /// FO_LOOKUP is the last table configured here and uses the same column set, defaults and
        /// key rule as the rest.
        /// </summary>
        private void FO_LOOKUPMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FO_LOOKUP>().ToTable("FO_LOOKUP", "dbo");
            modelBuilder.Entity<FO_LOOKUP>().Property((FO_LOOKUP x) => x.FO_LOOKUP_ID).HasColumnName("FO_LOOKUP_ID").HasColumnType("uniqueidentifier")
                .HasDefaultValueSql("newsequentialid()")
                .IsRequired().ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_LOOKUP>().Property((FO_LOOKUP x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_LOOKUP>().Property((FO_LOOKUP x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
                .HasDefaultValueSql("getutcdate()")
                .ValueGeneratedOnAdd();
            modelBuilder.Entity<FO_LOOKUP>().Property((FO_LOOKUP x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            modelBuilder.Entity<FO_LOOKUP>().Property((FO_LOOKUP x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
                .ValueGeneratedNever();
            // Marking the key IsRequired on its property adds nothing beyond what HasKey already
            // implies, since primary key columns cannot be null.
            modelBuilder.Entity<FO_LOOKUP>().HasKey((FO_LOOKUP x) => new{x.FO_LOOKUP_ID});
        }
        
    }
}
