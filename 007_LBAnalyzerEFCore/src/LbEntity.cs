/*
 * Sets up the Entity Framework Core context for the program. It exposes one DbSet for each entity
 * type, with names carrying FO_, KONFIG_, STAMM_ or SYS_ prefixes. It builds the model by making
 * one mapping call named after each DbSet, then a final relationships call. Connection options
 * come only from the caller through the typed constructor, because OnConfiguring adds nothing
 * beyond the base class. By default EF Core runs OnModelCreating once per context type and caches
 * the result, so the mapping calls run the first time a model is needed, not each time an instance
 * is created.
 */
using Microsoft.EntityFrameworkCore;

namespace LBAnalyzerEFCore;

public partial class LbEntity : DbContext
{
    /// <summary>
    /// Creates the context with no options. OnConfiguring below only defers to DbContext, so this
    /// constructor supplies no database provider or connection. A query or SaveChanges on such an
    /// instance fails in EF Core with a "no provider configured" error. The only way around that is
    /// a derived type that overrides OnConfiguring and configures a provider there.
    /// </summary>
    public LbEntity()
    {
    }

    /// <summary>
    /// This is the constructor used by dependency injection, for example
    /// AddDbContext&lt;LbEntity&gt;, or by code that builds options with
    /// DbContextOptionsBuilder&lt;LbEntity&gt;. Because the options are typed to LbEntity, options
    /// built for a different context class can't be passed in by mistake. They are handed to
    /// DbContext unchanged and already hold the provider and connection before OnConfiguring runs.
    /// </summary>
    public LbEntity(DbContextOptions<LbEntity> options)
        : base(options)
    {
    }

    /// <summary>
    /// EF Core calls this each time a context instance is set up, after the constructor's options
    /// have been applied to optionsBuilder. Calling only the base means options passed in are used
    /// exactly as given. It also means nothing here falls back to a default connection when
    /// optionsBuilder.IsConfigured is false.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // DbContext.OnConfiguring does nothing by itself. Keeping the call means any configuration
        // placed in a base class stays in effect if the inheritance chain ever changes.
        base.OnConfiguring(optionsBuilder);
    }

    /// <summary>
    /// Each DbSet property matches an entity type of the same name. When the context is
    /// constructed, EF Core finds every DbSet property with a public setter and assigns it a set,
    /// so these are not null on a live context. By EF Core convention, each set's table name
    /// defaults to its property name unless the matching mapping call sets another. Every property
    /// is virtual, so a derived type such as a test double can override it.
    /// </summary>
    public virtual DbSet<FO_AUSWAHLLOGAT> FO_AUSWAHLLOGAT { get; set; }

    public virtual DbSet<FO_CONFIGURATOR> FO_CONFIGURATOR { get; set; }

    public virtual DbSet<FO_CONFIGURATORKP> FO_CONFIGURATORKP { get; set; }

    public virtual DbSet<FO_FORMEL> FO_FORMEL { get; set; }

    public virtual DbSet<FO_GUIDEFS> FO_GUIDEFS { get; set; }

    public virtual DbSet<FO_GUIDEFSDICTIONARY> FO_GUIDEFSDICTIONARY { get; set; }

    public virtual DbSet<FO_LOOKUP> FO_LOOKUP { get; set; }

    public virtual DbSet<FO_MERKMALDEF> FO_MERKMALDEF { get; set; }

    public virtual DbSet<FO_MERKMALDEFDICTIONARY> FO_MERKMALDEFDICTIONARY { get; set; }

    public virtual DbSet<FO_MERKMALGRP> FO_MERKMALGRP { get; set; }

    public virtual DbSet<FO_MERKMALGRPDICTIONARY> FO_MERKMALGRPDICTIONARY { get; set; }

    public virtual DbSet<FO_MERKMALLOGAT> FO_MERKMALLOGAT { get; set; }

    public virtual DbSet<FO_MERKMALLOGBM> FO_MERKMALLOGBM { get; set; }

    public virtual DbSet<FO_MERKMALLOGBT> FO_MERKMALLOGBT { get; set; }

    public virtual DbSet<FO_MERKMALLOGKP> FO_MERKMALLOGKP { get; set; }

    public virtual DbSet<FO_MERKMALVAL> FO_MERKMALVAL { get; set; }

    public virtual DbSet<FO_MERKMALVALDICTIONARY> FO_MERKMALVALDICTIONARY { get; set; }

    /// <summary>
    /// The KONFIG_ sets follow the same pattern as the FO_ sets. For every DbSet added to or
    /// removed from this list, add or remove the matching call in OnModelCreating as well, so each
    /// set keeps a mapping call named after it.
    /// </summary>
    public virtual DbSet<KONFIG_BASE> KONFIG_BASE { get; set; }

    public virtual DbSet<KONFIG_BASE_CUSTOMDEFINITION> KONFIG_BASE_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<KONFIG_BASE_CUSTOMVALUE> KONFIG_BASE_CUSTOMVALUE { get; set; }

    public virtual DbSet<KONFIG_BASEVARFIELD> KONFIG_BASEVARFIELD { get; set; }

    public virtual DbSet<KONFIG_BELEG> KONFIG_BELEG { get; set; }

    public virtual DbSet<KONFIG_BELEG_CUSTOMDEFINITION> KONFIG_BELEG_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<KONFIG_BELEG_CUSTOMVALUE> KONFIG_BELEG_CUSTOMVALUE { get; set; }

    public virtual DbSet<KONFIG_CALCULATIONDATA> KONFIG_CALCULATIONDATA { get; set; }

    public virtual DbSet<KONFIG_DATAGLOBAL> KONFIG_DATAGLOBAL { get; set; }

    public virtual DbSet<KONFIG_DATALOCAL> KONFIG_DATALOCAL { get; set; }

    public virtual DbSet<KONFIG_DICTIONARY> KONFIG_DICTIONARY { get; set; }

    public virtual DbSet<KONFIG_EDITING> KONFIG_EDITING { get; set; }

    public virtual DbSet<KONFIG_ENTRY> KONFIG_ENTRY { get; set; }

    public virtual DbSet<KONFIG_FAVORITEBELEG> KONFIG_FAVORITEBELEG { get; set; }

    public virtual DbSet<KONFIG_FAVORITEPROJEKT> KONFIG_FAVORITEPROJEKT { get; set; }

    public virtual DbSet<KONFIG_MATERIALDATA> KONFIG_MATERIALDATA { get; set; }

    public virtual DbSet<KONFIG_PROJEKT> KONFIG_PROJEKT { get; set; }

    public virtual DbSet<KONFIG_PROJEKT_CUSTOMDEFINITION> KONFIG_PROJEKT_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<KONFIG_PROJEKT_CUSTOMVALUE> KONFIG_PROJEKT_CUSTOMVALUE { get; set; }

    public virtual DbSet<KONFIG_PROTOKOLL> KONFIG_PROTOKOLL { get; set; }

    public virtual DbSet<KONFIG_TEXT> KONFIG_TEXT { get; set; }

    public virtual DbSet<KONFIG_TEXTBELEG> KONFIG_TEXTBELEG { get; set; }

    public virtual DbSet<KONFIG_TEXTPROJEKT> KONFIG_TEXTPROJEKT { get; set; }

    /// <summary>
    /// The STAMM_ sets include several _CUSTOMDEFINITION / _CUSTOMVALUE pairs, and the KONFIG_ and
    /// SYS_ groups have similar pairs. Any relation between the members of a pair is not declared
    /// here; it would come from the model configuration.
    /// </summary>
    public virtual DbSet<STAMM_ATTRDEF> STAMM_ATTRDEF { get; set; }

    public virtual DbSet<STAMM_ATTRDEFDICTIONARY> STAMM_ATTRDEFDICTIONARY { get; set; }

    public virtual DbSet<STAMM_ATTRRANGEVAL> STAMM_ATTRRANGEVAL { get; set; }

    public virtual DbSet<STAMM_ATTRRANGEVALDICTIONARY> STAMM_ATTRRANGEVALDICTIONARY { get; set; }

    public virtual DbSet<STAMM_ATTRVAL> STAMM_ATTRVAL { get; set; }

    public virtual DbSet<STAMM_ATTRVALDICTIONARY> STAMM_ATTRVALDICTIONARY { get; set; }

    public virtual DbSet<STAMM_BASE> STAMM_BASE { get; set; }

    public virtual DbSet<STAMM_BASE_CUSTOMDEFINITION> STAMM_BASE_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<STAMM_BASE_CUSTOMVALUE> STAMM_BASE_CUSTOMVALUE { get; set; }

    public virtual DbSet<STAMM_BASE_DOCUMENT> STAMM_BASE_DOCUMENT { get; set; }

    public virtual DbSet<STAMM_BASEVARFIELD> STAMM_BASEVARFIELD { get; set; }

    public virtual DbSet<STAMM_BAUKASTEN> STAMM_BAUKASTEN { get; set; }

    public virtual DbSet<STAMM_BAUKASTEN_CUSTOMDEFINITION> STAMM_BAUKASTEN_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<STAMM_BAUKASTEN_CUSTOMVALUE> STAMM_BAUKASTEN_CUSTOMVALUE { get; set; }

    public virtual DbSet<STAMM_BAUKASTENKP> STAMM_BAUKASTENKP { get; set; }

    public virtual DbSet<STAMM_CALCULATIONDATA> STAMM_CALCULATIONDATA { get; set; }

    public virtual DbSet<STAMM_CATEGORIES> STAMM_CATEGORIES { get; set; }

    public virtual DbSet<STAMM_CATEGORIESDICTIONARY> STAMM_CATEGORIESDICTIONARY { get; set; }

    public virtual DbSet<STAMM_CLASSDICTIONARY> STAMM_CLASSDICTIONARY { get; set; }

    public virtual DbSet<STAMM_CLASSIFICATION> STAMM_CLASSIFICATION { get; set; }

    public virtual DbSet<STAMM_DGCOMMENT> STAMM_DGCOMMENT { get; set; }

    public virtual DbSet<STAMM_DGTEMPLATE> STAMM_DGTEMPLATE { get; set; }

    public virtual DbSet<STAMM_DGTEMPLATEKP> STAMM_DGTEMPLATEKP { get; set; }

    public virtual DbSet<STAMM_DGTEMPLATEKPMATRIX> STAMM_DGTEMPLATEKPMATRIX { get; set; }

    public virtual DbSet<STAMM_DGTEXTMODULE> STAMM_DGTEXTMODULE { get; set; }

    public virtual DbSet<STAMM_DGTEXTWDH> STAMM_DGTEXTWDH { get; set; }

    public virtual DbSet<STAMM_DICTIONARY> STAMM_DICTIONARY { get; set; }

    public virtual DbSet<STAMM_FIRMA> STAMM_FIRMA { get; set; }

    public virtual DbSet<STAMM_FIRMA_CUSTOMDEFINITION> STAMM_FIRMA_CUSTOMDEFINITION { get; set; }

    public virtual DbSet<STAMM_FIRMA_CUSTOMVALUE> STAMM_FIRMA_CUSTOMVALUE { get; set; }

    public virtual DbSet<STAMM_IMAGES> STAMM_IMAGES { get; set; }

    public virtual DbSet<STAMM_KONTAKT> STAMM_KONTAKT { get; set; }

    public virtual DbSet<STAMM_MATERIALDATA> STAMM_MATERIALDATA { get; set; }

    public virtual DbSet<STAMM_PRODGRP> STAMM_PRODGRP { get; set; }

    public virtual DbSet<STAMM_TEMPLATES> STAMM_TEMPLATES { get; set; }

    public virtual DbSet<STAMM_TEXT> STAMM_TEXT { get; set; }

    /// <summary>
    /// The SYS_ sets continue the list. EF Core does not care about the order of DbSet properties.
    /// The list is only kept in step with the order of the mapping calls so that it is easy to
    /// compare the two.
    /// </summary>
    public virtual DbSet<SYS_APPLICATIONS> SYS_APPLICATIONS { get; set; }

    public virtual DbSet<SYS_BENUTZER> SYS_BENUTZER { get; set; }

    public virtual DbSet<SYS_BENUTZERGRP> SYS_BENUTZERGRP { get; set; }

    public virtual DbSet<SYS_CODES> SYS_CODES { get; set; }

    public virtual DbSet<SYS_CODES_MAPPING> SYS_CODES_MAPPING { get; set; }

    public virtual DbSet<SYS_COMPLEMENTTABLES> SYS_COMPLEMENTTABLES { get; set; }

    public virtual DbSet<SYS_CUSTOMCLAIMS> SYS_CUSTOMCLAIMS { get; set; }

    public virtual DbSet<SYS_CUSTOMIZEAVAILABLE> SYS_CUSTOMIZEAVAILABLE { get; set; }

    public virtual DbSet<SYS_CUSTOMIZEKP> SYS_CUSTOMIZEKP { get; set; }

    public virtual DbSet<SYS_CUSTOMIZEPO> SYS_CUSTOMIZEPO { get; set; }

    public virtual DbSet<SYS_CUSTOMLOCALISATION> SYS_CUSTOMLOCALISATION { get; set; }

    public virtual DbSet<SYS_CUSTOMLOCALISATIONKP> SYS_CUSTOMLOCALISATIONKP { get; set; }

    public virtual DbSet<SYS_CUSTOMQUERIES> SYS_CUSTOMQUERIES { get; set; }

    public virtual DbSet<SYS_DATABASEPERMISSION> SYS_DATABASEPERMISSION { get; set; }

    public virtual DbSet<SYS_DATAGROUP> SYS_DATAGROUP { get; set; }

    public virtual DbSet<SYS_DATAGROUPDICTIONARY> SYS_DATAGROUPDICTIONARY { get; set; }

    public virtual DbSet<SYS_GROUPRIGHTS> SYS_GROUPRIGHTS { get; set; }

    public virtual DbSet<SYS_LEEGOOFIELD> SYS_LEEGOOFIELD { get; set; }

    public virtual DbSet<SYS_LEEGOOTABLE> SYS_LEEGOOTABLE { get; set; }

    public virtual DbSet<SYS_LOG> SYS_LOG { get; set; }

    public virtual DbSet<SYS_PROFILE> SYS_PROFILE { get; set; }

    public virtual DbSet<SYS_PROTOKOLLFIELDS> SYS_PROTOKOLLFIELDS { get; set; }

    public virtual DbSet<SYS_SCRIPTSCOMPILATIONS> SYS_SCRIPTSCOMPILATIONS { get; set; }

    public virtual DbSet<SYS_SCRIPTSKP> SYS_SCRIPTSKP { get; set; }

    public virtual DbSet<SYS_SCRIPTSTESTASSIGNMENTS> SYS_SCRIPTSTESTASSIGNMENTS { get; set; }

    public virtual DbSet<SYS_SCRIPTSVERSIONS> SYS_SCRIPTSVERSIONS { get; set; }

    public virtual DbSet<SYS_SETTINGS> SYS_SETTINGS { get; set; }

    public virtual DbSet<SYS_TOOLRIGHTS> SYS_TOOLRIGHTS { get; set; }

    public virtual DbSet<SYS_TOOLS> SYS_TOOLS { get; set; }

    public virtual DbSet<SYS_TOOLSDICTIONARY> SYS_TOOLSDICTIONARY { get; set; }

    public virtual DbSet<SYS_TOOLSSCHEMA> SYS_TOOLSSCHEMA { get; set; }

    public virtual DbSet<SYS_TRACELOG> SYS_TRACELOG { get; set; }

    public virtual DbSet<SYS_TRANSLATION> SYS_TRANSLATION { get; set; }

    public virtual DbSet<SYS_UNITS> SYS_UNITS { get; set; }

    public virtual DbSet<SYS_USERGROUP> SYS_USERGROUP { get; set; }

    public virtual DbSet<SYS_USERSETTINGS> SYS_USERSETTINGS { get; set; }

    public virtual DbSet<SYS_WAEHRUNGSKURSE> SYS_WAEHRUNGSKURSE { get; set; }

    /// <summary>
    /// SYS_BENUTZER_LOGIN is declared after the other SYS_ sets rather than in alphabetical
    /// position. Its mapping call comes in the same relative place, just before the
    /// FO_CONFIGURATOR_DATACARD calls.
    /// </summary>
    public virtual DbSet<SYS_BENUTZER_LOGIN> SYS_BENUTZER_LOGIN { get; set; }

    /// <summary>
    /// The two FO_CONFIGURATOR_DATACARD sets are placed at the end of the list, not with the other
    /// FO_ sets. Moving them has no effect on the model, because EF Core does not depend on
    /// property order.
    /// </summary>
    public virtual DbSet<FO_CONFIGURATOR_DATACARD> FO_CONFIGURATOR_DATACARD { get; set; }

    public virtual DbSet<FO_CONFIGURATOR_DATACARDDICTIONARY> FO_CONFIGURATOR_DATACARDDICTIONARY { get; set; }

    /// <summary>
    /// EF Core calls this while it builds the model. With the default model cache, that happens
    /// once per context type, and every later instance reuses the result. So any value read inside
    /// these calls is fixed for the life of the process: a change made at runtime after the first
    /// context is used will not reach the model.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // DbContext.OnModelCreating adds no configuration. It is called first so that any base
        // configuration is in place before the entity mappings, which can then override it.
        base.OnModelCreating(modelBuilder);

        // Each of the following calls receives the same ModelBuilder. Fluent settings build up on
        // that one builder, and when two calls set the same facet of the same entity, the later
        // call wins. The order of these lines can therefore change the resulting model if two
        // calls touch the same entity.
        FO_AUSWAHLLOGATMapping(modelBuilder);
        FO_CONFIGURATORMapping(modelBuilder);
        FO_CONFIGURATORKPMapping(modelBuilder);
        FO_FORMELMapping(modelBuilder);
        FO_GUIDEFSMapping(modelBuilder);
        FO_GUIDEFSDICTIONARYMapping(modelBuilder);
        FO_LOOKUPMapping(modelBuilder);
        FO_MERKMALDEFMapping(modelBuilder);
        FO_MERKMALDEFDICTIONARYMapping(modelBuilder);
        FO_MERKMALGRPMapping(modelBuilder);
        FO_MERKMALGRPDICTIONARYMapping(modelBuilder);
        FO_MERKMALLOGATMapping(modelBuilder);
        FO_MERKMALLOGBMMapping(modelBuilder);
        FO_MERKMALLOGBTMapping(modelBuilder);
        FO_MERKMALLOGKPMapping(modelBuilder);
        FO_MERKMALVALMapping(modelBuilder);
        FO_MERKMALVALDICTIONARYMapping(modelBuilder);
        KONFIG_BASEMapping(modelBuilder);
        KONFIG_BASE_CUSTOMDEFINITIONMapping(modelBuilder);
        KONFIG_BASE_CUSTOMVALUEMapping(modelBuilder);
        KONFIG_BASEVARFIELDMapping(modelBuilder);
        KONFIG_BELEGMapping(modelBuilder);
        KONFIG_BELEG_CUSTOMDEFINITIONMapping(modelBuilder);
        KONFIG_BELEG_CUSTOMVALUEMapping(modelBuilder);
        KONFIG_CALCULATIONDATAMapping(modelBuilder);
        KONFIG_DATAGLOBALMapping(modelBuilder);
        KONFIG_DATALOCALMapping(modelBuilder);
        KONFIG_DICTIONARYMapping(modelBuilder);
        KONFIG_EDITINGMapping(modelBuilder);
        KONFIG_ENTRYMapping(modelBuilder);
        KONFIG_FAVORITEBELEGMapping(modelBuilder);
        KONFIG_FAVORITEPROJEKTMapping(modelBuilder);
        KONFIG_MATERIALDATAMapping(modelBuilder);
        KONFIG_PROJEKTMapping(modelBuilder);
        KONFIG_PROJEKT_CUSTOMDEFINITIONMapping(modelBuilder);
        KONFIG_PROJEKT_CUSTOMVALUEMapping(modelBuilder);
        KONFIG_PROTOKOLLMapping(modelBuilder);
        KONFIG_TEXTMapping(modelBuilder);
        KONFIG_TEXTBELEGMapping(modelBuilder);
        KONFIG_TEXTPROJEKTMapping(modelBuilder);
        STAMM_ATTRDEFMapping(modelBuilder);
        STAMM_ATTRDEFDICTIONARYMapping(modelBuilder);
        STAMM_ATTRRANGEVALMapping(modelBuilder);
        STAMM_ATTRRANGEVALDICTIONARYMapping(modelBuilder);
        STAMM_ATTRVALMapping(modelBuilder);
        STAMM_ATTRVALDICTIONARYMapping(modelBuilder);
        STAMM_BASEMapping(modelBuilder);
        STAMM_BASE_CUSTOMDEFINITIONMapping(modelBuilder);
        STAMM_BASE_CUSTOMVALUEMapping(modelBuilder);
        STAMM_BASE_DOCUMENTMapping(modelBuilder);
        STAMM_BASEVARFIELDMapping(modelBuilder);
        STAMM_BAUKASTENMapping(modelBuilder);
        STAMM_BAUKASTEN_CUSTOMDEFINITIONMapping(modelBuilder);
        STAMM_BAUKASTEN_CUSTOMVALUEMapping(modelBuilder);
        STAMM_BAUKASTENKPMapping(modelBuilder);
        STAMM_CALCULATIONDATAMapping(modelBuilder);
        STAMM_CATEGORIESMapping(modelBuilder);
        STAMM_CATEGORIESDICTIONARYMapping(modelBuilder);
        STAMM_CLASSDICTIONARYMapping(modelBuilder);
        STAMM_CLASSIFICATIONMapping(modelBuilder);
        STAMM_DGCOMMENTMapping(modelBuilder);
        STAMM_DGTEMPLATEMapping(modelBuilder);
        STAMM_DGTEMPLATEKPMapping(modelBuilder);
        STAMM_DGTEMPLATEKPMATRIXMapping(modelBuilder);
        STAMM_DGTEXTMODULEMapping(modelBuilder);
        STAMM_DGTEXTWDHMapping(modelBuilder);
        STAMM_DICTIONARYMapping(modelBuilder);
        STAMM_FIRMAMapping(modelBuilder);
        STAMM_FIRMA_CUSTOMDEFINITIONMapping(modelBuilder);
        STAMM_FIRMA_CUSTOMVALUEMapping(modelBuilder);
        STAMM_IMAGESMapping(modelBuilder);
        STAMM_KONTAKTMapping(modelBuilder);
        STAMM_MATERIALDATAMapping(modelBuilder);
        STAMM_PRODGRPMapping(modelBuilder);
        STAMM_TEMPLATESMapping(modelBuilder);
        STAMM_TEXTMapping(modelBuilder);
        // The SYS_ mapping calls follow the DbSet list one for one. Together with the FO_, KONFIG_
        // and STAMM_ calls above, this makes 116 mapping calls for 116 DbSet properties, plus the
        // relationships call at the end.
        SYS_APPLICATIONSMapping(modelBuilder);
        SYS_BENUTZERMapping(modelBuilder);
        SYS_BENUTZERGRPMapping(modelBuilder);
        SYS_CODESMapping(modelBuilder);
        SYS_CODES_MAPPINGMapping(modelBuilder);
        SYS_COMPLEMENTTABLESMapping(modelBuilder);
        SYS_CUSTOMCLAIMSMapping(modelBuilder);
        SYS_CUSTOMIZEAVAILABLEMapping(modelBuilder);
        SYS_CUSTOMIZEKPMapping(modelBuilder);
        SYS_CUSTOMIZEPOMapping(modelBuilder);
        SYS_CUSTOMLOCALISATIONMapping(modelBuilder);
        SYS_CUSTOMLOCALISATIONKPMapping(modelBuilder);
        SYS_CUSTOMQUERIESMapping(modelBuilder);
        SYS_DATABASEPERMISSIONMapping(modelBuilder);
        SYS_DATAGROUPMapping(modelBuilder);
        SYS_DATAGROUPDICTIONARYMapping(modelBuilder);
        SYS_GROUPRIGHTSMapping(modelBuilder);
        SYS_LEEGOOFIELDMapping(modelBuilder);
        SYS_LEEGOOTABLEMapping(modelBuilder);
        SYS_LOGMapping(modelBuilder);
        SYS_PROFILEMapping(modelBuilder);
        SYS_PROTOKOLLFIELDSMapping(modelBuilder);
        SYS_SCRIPTSCOMPILATIONSMapping(modelBuilder);
        SYS_SCRIPTSKPMapping(modelBuilder);
        SYS_SCRIPTSTESTASSIGNMENTSMapping(modelBuilder);
        SYS_SCRIPTSVERSIONSMapping(modelBuilder);
        SYS_SETTINGSMapping(modelBuilder);
        SYS_TOOLRIGHTSMapping(modelBuilder);
        SYS_TOOLSMapping(modelBuilder);
        SYS_TOOLSDICTIONARYMapping(modelBuilder);
        SYS_TOOLSSCHEMAMapping(modelBuilder);
        SYS_TRACELOGMapping(modelBuilder);
        SYS_TRANSLATIONMapping(modelBuilder);
        SYS_UNITSMapping(modelBuilder);
        SYS_USERGROUPMapping(modelBuilder);
        SYS_USERSETTINGSMapping(modelBuilder);
        SYS_WAEHRUNGSKURSEMapping(modelBuilder);
        // This call follows the position of SYS_BENUTZER_LOGIN in the property list, outside the
        // alphabetical run of SYS_ calls, and comes before the two DATACARD mapping calls.
        SYS_BENUTZER_LOGINMapping(modelBuilder);
        FO_CONFIGURATOR_DATACARDMapping(modelBuilder);
        FO_CONFIGURATOR_DATACARDDICTIONARYMapping(modelBuilder);
        // This runs last, after every entity mapping call, so any relationship settings it applies
        // come after the per-entity settings above. Under the rule that the later setting wins,
        // anything it sets on an entity that an earlier call also set will take effect. Moving it
        // earlier would let the entity mappings override those settings instead.
        RelationshipsMapping(modelBuilder);
    }
}
