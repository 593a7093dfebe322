/*
 * Maps seven SQL Server tables in the dbo schema onto entity types of the LbEntity context. Each
 * table has its own private method that receives the ModelBuilder and configures one entity. Every
 * method takes the same six steps: bind the table; configure a GUID key filled by
 * newsequentialid(); give two datetime columns a getutcdate() default on insert; leave two GUID
 * user columns for the application to supply; and finally declare the key. The methods share
 * nothing but the builder passed in, so their relative order does not matter.
 */
using Microsoft.EntityFrameworkCore;

namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
		/// <summary>
		/// Configures STAMM_CATEGORIES. The six methods after it copy this pattern and change only
		/// the entity type, the table name and the key name.
		/// </summary>
		private void STAMM_CATEGORIESMapping(ModelBuilder modelBuilder)
        {
			// The table and schema are named explicitly, so the mapping does not depend on the
			// class name.
			modelBuilder.Entity<STAMM_CATEGORIES>().ToTable("STAMM_CATEGORIES","dbo");
			// The key is generated on add and has a SQL default. If an entity is inserted with its
			// key still at Guid.Empty, SQL Server fills the value from newsequentialid() and EF
			// reads it back after SaveChanges. If a caller sets a non-empty GUID, that value is
			// sent instead.
			modelBuilder.Entity<STAMM_CATEGORIES>().Property(x => x.STAMM_CATEGORIES_ID).HasColumnName(@"STAMM_CATEGORIES_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			// REC_DATE is defaulted only on insert. While the property holds default(DateTime),
			// the column is left out and getutcdate() supplies a UTC timestamp. Any value the
			// caller sets must fall within the SQL datetime range, which starts in 1753, or the
			// insert fails.
			modelBuilder.Entity<STAMM_CATEGORIES>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			// CHG_DATE gets the same insert-time default, but nothing here refreshes it on update.
			// Code that modifies a row has to set it itself.
			modelBuilder.Entity<STAMM_CATEGORIES>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			// ValueGeneratedNever makes EF always send the property's current value with no
			// database default. REC_USER and CHG_USER therefore hold exactly what the caller
			// assigned.
			modelBuilder.Entity<STAMM_CATEGORIES>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CATEGORIES>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			// The key is named by a string, so it must match the property name exactly. A mismatch
			// shows up only when the model is built at runtime, not at compile time.
			modelBuilder.Entity<STAMM_CATEGORIES>().HasKey(@"STAMM_CATEGORIES_ID");
        }
		/// <summary>
		/// Same mapping for STAMM_CATEGORIESDICTIONARY, keyed by STAMM_CATEGORIESDICTIONARY_ID.
		/// </summary>
		private void STAMM_CATEGORIESDICTIONARYMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().ToTable("STAMM_CATEGORIESDICTIONARY","dbo");
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().Property(x => x.STAMM_CATEGORIESDICTIONARY_ID).HasColumnName(@"STAMM_CATEGORIESDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CATEGORIESDICTIONARY>().HasKey(@"STAMM_CATEGORIESDICTIONARY_ID");
        }
		/// <summary>
		/// Same mapping for STAMM_CLASSDICTIONARY, keyed by STAMM_CLASSDICTIONARY_ID.
		/// </summary>
		private void STAMM_CLASSDICTIONARYMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().ToTable("STAMM_CLASSDICTIONARY","dbo");
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().Property(x => x.STAMM_CLASSDICTIONARY_ID).HasColumnName(@"STAMM_CLASSDICTIONARY_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CLASSDICTIONARY>().HasKey(@"STAMM_CLASSDICTIONARY_ID");
        }
		/// <summary>
		/// Same mapping for STAMM_CLASSIFICATION, keyed by STAMM_CLASSIFICATION_ID.
		/// </summary>
		private void STAMM_CLASSIFICATIONMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_CLASSIFICATION>().ToTable("STAMM_CLASSIFICATION","dbo");
			modelBuilder.Entity<STAMM_CLASSIFICATION>().Property(x => x.STAMM_CLASSIFICATION_ID).HasColumnName(@"STAMM_CLASSIFICATION_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_CLASSIFICATION>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CLASSIFICATION>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_CLASSIFICATION>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CLASSIFICATION>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_CLASSIFICATION>().HasKey(@"STAMM_CLASSIFICATION_ID");
        }
		/// <summary>
		/// Same mapping for STAMM_DGCOMMENT, keyed by STAMM_DGCOMMENT_ID.
		/// </summary>
		private void STAMM_DGCOMMENTMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_DGCOMMENT>().ToTable("STAMM_DGCOMMENT","dbo");
			modelBuilder.Entity<STAMM_DGCOMMENT>().Property(x => x.STAMM_DGCOMMENT_ID).HasColumnName(@"STAMM_DGCOMMENT_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_DGCOMMENT>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGCOMMENT>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGCOMMENT>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_DGCOMMENT>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_DGCOMMENT>().HasKey(@"STAMM_DGCOMMENT_ID");
        }
		/// <summary>
		/// Same pattern for STAMM_DGTEMPLATE. A change to a shared column such as REC_DATE must be
		/// repeated in each sibling method, because the settings are written out per entity.
		/// </summary>
		private void STAMM_DGTEMPLATEMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_DGTEMPLATE>().ToTable("STAMM_DGTEMPLATE","dbo");
			modelBuilder.Entity<STAMM_DGTEMPLATE>().Property(x => x.STAMM_DGTEMPLATE_ID).HasColumnName(@"STAMM_DGTEMPLATE_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_DGTEMPLATE>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGTEMPLATE>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGTEMPLATE>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_DGTEMPLATE>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_DGTEMPLATE>().HasKey(@"STAMM_DGTEMPLATE_ID");
        }
		/// <summary>
		/// Has the same shape as the STAMM_DGTEMPLATE mapping but targets its own table and key. No
		/// relationship between the two entities is declared here.
		/// </summary>
		private void STAMM_DGTEMPLATEKPMapping(ModelBuilder modelBuilder)
        {
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().ToTable("STAMM_DGTEMPLATEKP","dbo");
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().Property(x => x.STAMM_DGTEMPLATEKP_ID).HasColumnName(@"STAMM_DGTEMPLATEKP_ID").HasColumnType("uniqueidentifier").IsRequired().ValueGeneratedOnAdd().HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().Property(x => x.REC_DATE).HasColumnName(@"REC_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().Property(x => x.CHG_DATE).HasColumnName(@"CHG_DATE").HasColumnType("datetime").ValueGeneratedOnAdd().HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().Property(x => x.REC_USER).HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().Property(x => x.CHG_USER).HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier").ValueGeneratedNever();
			// Declaring the key last keeps the generation and default settings made on
			// STAMM_DGTEMPLATEKP_ID above.
			modelBuilder.Entity<STAMM_DGTEMPLATEKP>().HasKey(@"STAMM_DGTEMPLATEKP_ID");
        }
    }
}
