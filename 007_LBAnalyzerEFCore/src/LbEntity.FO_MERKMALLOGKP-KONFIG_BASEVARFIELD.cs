/*
 * Configures the Entity Framework Core model for seven entity types, one private method per type,
 * each mapping it to a same-named table in the dbo schema. Every method follows one pattern: a
 * GUID key filled by newsequentialid() in the database, REC_DATE and CHG_DATE defaulted by
 * getutcdate(), and REC_USER and CHG_USER never generated by EF Core. KONFIG_BASE alone adds an
 * int column, MATART. The methods only record configuration on the ModelBuilder they receive, so
 * they matter only when called while the model is built, and none refers to another entity, so
 * their order is free.
 */
using Microsoft.EntityFrameworkCore;

namespace LBAnalyzerEFCore
{
	public partial class LbEntity : DbContext
	{
		/// <summary>
		/// Table and column names are string literals that must match the database exactly; a
		/// mismatch surfaces only when a query or save touches that column.
		/// </summary>
		private void FO_MERKMALLOGKPMapping(ModelBuilder modelBuilder)
		{
			// Entity<T>() returns the builder for the same type on every call, so the separate
			// statements below all add to one configuration.
			modelBuilder.Entity<FO_MERKMALLOGKP>().ToTable("FO_MERKMALLOGKP", "dbo");
			// With ValueGeneratedOnAdd and a SQL default, a key left at its CLR default is omitted
			// from the INSERT and EF Core reads back the value newsequentialid() produced; a key
			// the caller sets is sent unchanged.
			modelBuilder.Entity<FO_MERKMALLOGKP>().Property((FO_MERKMALLOGKP x) => x.FO_MERKMALLOGKP_ID).HasColumnName("FO_MERKMALLOGKP_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			// Example: an entity created without setting REC_DATE keeps DateTime's default, EF
			// Core leaves the column out, and the row gets the current UTC time; any other value
			// is sent as is and must fit within the datetime type's range or the save fails.
			modelBuilder.Entity<FO_MERKMALLOGKP>().Property((FO_MERKMALLOGKP x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			// CHG_DATE is configured like REC_DATE, so the database fills it only at insert; on
			// later updates EF Core writes whatever the entity holds, so the value moves only if
			// the changing code assigns it.
			modelBuilder.Entity<FO_MERKMALLOGKP>().Property((FO_MERKMALLOGKP x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			// ValueGeneratedNever makes EF Core send the entity's own value for this column on
			// insert, and no database default is configured here, so the caller supplies the id.
			modelBuilder.Entity<FO_MERKMALLOGKP>().Property((FO_MERKMALLOGKP x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<FO_MERKMALLOGKP>().Property((FO_MERKMALLOGKP x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			// The key is named by a string, so renaming the property without changing this text
			// makes model building throw instead of failing at compile time.
			modelBuilder.Entity<FO_MERKMALLOGKP>().HasKey("FO_MERKMALLOGKP_ID");
		}

		/// <summary>
		/// Same layout as the method above; a change to the shared audit columns has to be repeated
		/// in each method of this file to keep the tables configured alike.
		/// </summary>
		private void FO_MERKMALVALMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<FO_MERKMALVAL>().ToTable("FO_MERKMALVAL", "dbo");
			modelBuilder.Entity<FO_MERKMALVAL>().Property((FO_MERKMALVAL x) => x.FO_MERKMALVAL_ID).HasColumnName("FO_MERKMALVAL_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<FO_MERKMALVAL>().Property((FO_MERKMALVAL x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<FO_MERKMALVAL>().Property((FO_MERKMALVAL x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<FO_MERKMALVAL>().Property((FO_MERKMALVAL x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<FO_MERKMALVAL>().Property((FO_MERKMALVAL x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<FO_MERKMALVAL>().HasKey("FO_MERKMALVAL_ID");
		}

		/// <summary>
		/// Identical in shape to the two methods above apart from the entity, table and key names.
		/// </summary>
		private void FO_MERKMALVALDICTIONARYMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().ToTable("FO_MERKMALVALDICTIONARY", "dbo");
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().Property((FO_MERKMALVALDICTIONARY x) => x.FO_MERKMALVALDICTIONARY_ID).HasColumnName("FO_MERKMALVALDICTIONARY_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().Property((FO_MERKMALVALDICTIONARY x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().Property((FO_MERKMALVALDICTIONARY x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().Property((FO_MERKMALVALDICTIONARY x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().Property((FO_MERKMALVALDICTIONARY x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<FO_MERKMALVALDICTIONARY>().HasKey("FO_MERKMALVALDICTIONARY_ID");
		}

		/// <summary>
		/// Differs from the other methods only by the MATART column mapped below.
		/// </summary>
		private void KONFIG_BASEMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<KONFIG_BASE>().ToTable("KONFIG_BASE", "dbo");
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.KONFIG_BASE_ID).HasColumnName("KONFIG_BASE_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			// Because of ValueGeneratedNever, any database default on MATART is bypassed; the
			// entity's value is written on insert.
			modelBuilder.Entity<KONFIG_BASE>().Property((KONFIG_BASE x) => x.MATART).HasColumnName("MATART").HasColumnType("int")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE>().HasKey("KONFIG_BASE_ID");
		}

		/// <summary>
		/// Follows the shared pattern with no extra columns; new properties of this entity fall
		/// back to EF Core conventions unless configured here.
		/// </summary>
		private void KONFIG_BASE_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().ToTable("KONFIG_BASE_CUSTOMDEFINITION", "dbo");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().Property((KONFIG_BASE_CUSTOMDEFINITION x) => x.KONFIG_BASE_CUSTOMDEFINITION_ID).HasColumnName("KONFIG_BASE_CUSTOMDEFINITION_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().Property((KONFIG_BASE_CUSTOMDEFINITION x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().Property((KONFIG_BASE_CUSTOMDEFINITION x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().Property((KONFIG_BASE_CUSTOMDEFINITION x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().Property((KONFIG_BASE_CUSTOMDEFINITION x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE_CUSTOMDEFINITION>().HasKey("KONFIG_BASE_CUSTOMDEFINITION_ID");
		}

		/// <summary>
		/// Same pattern as the method above, for KONFIG_BASE_CUSTOMVALUE.
		/// </summary>
		private void KONFIG_BASE_CUSTOMVALUEMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().ToTable("KONFIG_BASE_CUSTOMVALUE", "dbo");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().Property((KONFIG_BASE_CUSTOMVALUE x) => x.KONFIG_BASE_CUSTOMVALUE_ID).HasColumnName("KONFIG_BASE_CUSTOMVALUE_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().Property((KONFIG_BASE_CUSTOMVALUE x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().Property((KONFIG_BASE_CUSTOMVALUE x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().Property((KONFIG_BASE_CUSTOMVALUE x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().Property((KONFIG_BASE_CUSTOMVALUE x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASE_CUSTOMVALUE>().HasKey("KONFIG_BASE_CUSTOMVALUE_ID");
		}

		/// <summary>
		/// Last of the seven mappings, again with only the key and the four audit columns
		/// configured.
		/// </summary>
		private void KONFIG_BASEVARFIELDMapping(ModelBuilder modelBuilder)
		{
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().ToTable("KONFIG_BASEVARFIELD", "dbo");
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().Property((KONFIG_BASEVARFIELD x) => x.KONFIG_BASEVARFIELD_ID).HasColumnName("KONFIG_BASEVARFIELD_ID").HasColumnType("uniqueidentifier")
				.IsRequired()
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("newsequentialid()");
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().Property((KONFIG_BASEVARFIELD x) => x.REC_DATE).HasColumnName("REC_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().Property((KONFIG_BASEVARFIELD x) => x.CHG_DATE).HasColumnName("CHG_DATE").HasColumnType("datetime")
				.ValueGeneratedOnAdd()
				.HasDefaultValueSql("getutcdate()");
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().Property((KONFIG_BASEVARFIELD x) => x.REC_USER).HasColumnName("REC_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().Property((KONFIG_BASEVARFIELD x) => x.CHG_USER).HasColumnName("CHG_USER").HasColumnType("uniqueidentifier")
				.ValueGeneratedNever();
			// The key can be declared after the property calls because the builder accumulates
			// configuration and the model is validated once building ends.
			modelBuilder.Entity<KONFIG_BASEVARFIELD>().HasKey("KONFIG_BASEVARFIELD_ID");
		}
	}
}
