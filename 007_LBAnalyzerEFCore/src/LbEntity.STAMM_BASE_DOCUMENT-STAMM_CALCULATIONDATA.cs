/*
 * Maps seven entity types to tables of the same name in the dbo schema through EF Core's fluent
 * ModelBuilder API. Each private method configures one entity in the same way: a uniqueidentifier
 * key filled by a newsequentialid() column default, creation and change dates filled by a
 * getutcdate() default, and two user columns that the application must supply. The methods share
 * no state beyond the ModelBuilder passed in. They change the model only when they are called
 * during model creation, and they must run before the model is finalized.
 */
using LBAnalyzerEFCore;
using Microsoft.EntityFrameworkCore;


namespace LBAnalyzerEFCore
{
    public partial class LbEntity : DbContext
    {
        /// <summary>
        /// Repeats the column layout used by every mapping method here, so a change to the audit
        /// columns has to be made in each of the seven methods.
        /// </summary>
        private void STAMM_BASE_DOCUMENTMapping(ModelBuilder modelBuilder)
        {
            // Passing the schema explicitly pins the table to dbo instead of the connection's
            // default schema.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().ToTable("STAMM_BASE_DOCUMENT", schema: "dbo");
            // ValueGeneratedOnAdd together with a SQL default makes EF omit the key from the
            // INSERT when it holds the CLR default and then read back the value the server
            // generated. newsequentialid() is accepted by SQL Server only as a column default,
            // which is why it is set as default SQL rather than generated in .NET.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().Property(x => x.STAMM_BASE_DOCUMENT_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BASE_DOCUMENT_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            // With ValueGeneratedOnAdd, a REC_DATE left at the CLR default (for example
            // DateTime.MinValue) is skipped on insert, so the server stores the current UTC time.
            // A REC_DATE the code has set explicitly is written instead, overriding the default.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            // Configured for generation on insert only, so the getutcdate() default never
            // refreshes CHG_DATE on later updates. After the first save, it changes only when the
            // code assigns it.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            // ValueGeneratedNever makes EF send the property value on every insert exactly as it
            // stands, with no database default involved.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            // The key is named by string, so renaming the property breaks this only when the model
            // is built at run time, not at compile time.
            modelBuilder.Entity<STAMM_BASE_DOCUMENT>().HasKey(new[] { "STAMM_BASE_DOCUMENT_ID" });
        }
        /// <summary>
        /// Same layout as the preceding method, applied to STAMM_BASEVARFIELD and its own key
        /// column.
        /// </summary>
        private void STAMM_BASEVARFIELDMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BASEVARFIELD>().ToTable("STAMM_BASEVARFIELD", schema: "dbo");
            // The key column name matches the property name, so HasColumnName here changes nothing
            // unless one of the two is renamed.
            modelBuilder.Entity<STAMM_BASEVARFIELD>().Property(x => x.STAMM_BASEVARFIELD_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BASEVARFIELD_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_BASEVARFIELD>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BASEVARFIELD>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BASEVARFIELD>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BASEVARFIELD>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BASEVARFIELD>().HasKey(new[] { "STAMM_BASEVARFIELD_ID" });
        }
        /// <summary>
        /// Same layout again, applied to STAMM_BAUKASTEN.
        /// </summary>
        private void STAMM_BAUKASTENMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BAUKASTEN>().ToTable("STAMM_BAUKASTEN", schema: "dbo");
            modelBuilder.Entity<STAMM_BAUKASTEN>().Property(x => x.STAMM_BAUKASTEN_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BAUKASTEN_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_BAUKASTEN>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTEN>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTEN>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            // CHG_USER is never generated, so an update saves whatever the entity currently holds
            // in it.
            modelBuilder.Entity<STAMM_BAUKASTEN>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTEN>().HasKey(new[] { "STAMM_BAUKASTEN_ID" });
        }
        /// <summary>
        /// Same layout, applied to STAMM_BAUKASTEN_CUSTOMDEFINITION.
        /// </summary>
        private void STAMM_BAUKASTEN_CUSTOMDEFINITIONMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().ToTable("STAMM_BAUKASTEN_CUSTOMDEFINITION", schema: "dbo");
            // As with the other keys, a value assigned in code before insert is kept, and the
            // sequential server value is used only when the key is left at its default.
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().Property(x => x.STAMM_BAUKASTEN_CUSTOMDEFINITION_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BAUKASTEN_CUSTOMDEFINITION_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMDEFINITION>().HasKey(new[] { "STAMM_BAUKASTEN_CUSTOMDEFINITION_ID" });
        }
        /// <summary>
        /// Same layout, applied to STAMM_BAUKASTEN_CUSTOMVALUE.
        /// </summary>
        private void STAMM_BAUKASTEN_CUSTOMVALUEMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().ToTable("STAMM_BAUKASTEN_CUSTOMVALUE", schema: "dbo");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().Property(x => x.STAMM_BAUKASTEN_CUSTOMVALUE_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BAUKASTEN_CUSTOMVALUE_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            // The datetime column type keeps SQL Server's datetime precision and range rather than
            // datetime2's, so stored values are rounded to that precision.
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTEN_CUSTOMVALUE>().HasKey(new[] { "STAMM_BAUKASTEN_CUSTOMVALUE_ID" });
        }
        /// <summary>
        /// Same layout, applied to STAMM_BAUKASTENKP.
        /// </summary>
        private void STAMM_BAUKASTENKPMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_BAUKASTENKP>().ToTable("STAMM_BAUKASTENKP", schema: "dbo");
            modelBuilder.Entity<STAMM_BAUKASTENKP>().Property(x => x.STAMM_BAUKASTENKP_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_BAUKASTENKP_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            modelBuilder.Entity<STAMM_BAUKASTENKP>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_BAUKASTENKP>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            // REC_USER has no default, so what is written on insert is decided entirely by the
            // caller.
            modelBuilder.Entity<STAMM_BAUKASTENKP>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTENKP>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_BAUKASTENKP>().HasKey(new[] { "STAMM_BAUKASTENKP_ID" });
        }
        /// <summary>
        /// Last mapping in the set, with the same layout applied to STAMM_CALCULATIONDATA.
        /// </summary>
        private void STAMM_CALCULATIONDATAMapping(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().ToTable("STAMM_CALCULATIONDATA", schema: "dbo");
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().Property(x => x.STAMM_CALCULATIONDATA_ID).IsRequired().ValueGeneratedOnAdd().HasColumnName(@"STAMM_CALCULATIONDATA_ID").HasColumnType("uniqueidentifier").HasDefaultValueSql("newsequentialid()");
            // A getutcdate() default yields UTC, so code that compares this column with local
            // times has to convert first.
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().Property(x => x.REC_DATE).ValueGeneratedOnAdd().HasColumnName(@"REC_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().Property(x => x.CHG_DATE).ValueGeneratedOnAdd().HasColumnName(@"CHG_DATE").HasColumnType("datetime").HasDefaultValueSql("getutcdate()");
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().Property(x => x.REC_USER).ValueGeneratedNever().HasColumnName(@"REC_USER").HasColumnType("uniqueidentifier");
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().Property(x => x.CHG_USER).ValueGeneratedNever().HasColumnName(@"CHG_USER").HasColumnType("uniqueidentifier");
            // A single-column key on the generated uniqueidentifier. Sequential values reduce page
            // splits on a clustered index compared with random GUIDs.
            modelBuilder.Entity<STAMM_CALCULATIONDATA>().HasKey(new[] { "STAMM_CALCULATIONDATA_ID" });
        }
    }
}
