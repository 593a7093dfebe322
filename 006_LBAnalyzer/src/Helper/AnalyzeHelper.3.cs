/*
 * Finds every modification time recorded for a given set of metadata objects across 57 entity sets
 * of a KBLAnalyzerContext, and pairs each time with a label naming the set it came from.
 * GetUsingIn builds one lazy query per set. Each query filters and projects to MODIFICATIONTIME on
 * the provider side, then maps to DatabaseUsing in memory and applies Distinct. The queries are
 * chained with Concat in a fixed order: KONFIG sets, then FO, then STAMM. Nothing is executed
 * until the final ToList, which runs the queries one after another, so the caller's context must
 * stay usable for the whole call.
 */
namespace LBAnalyzer.Helper
{
    using LBAnalyzerEFCore;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Holds only the static query method below and keeps no state of its own, so separate calls
    /// share nothing except the context that each caller passes in.
    /// </summary>
    public class AnalyzeHelper
    {
        /// <summary>
        /// Returns a materialized list of DatabaseUsing entries for the rows of the listed sets
        /// that match an element of data. The generic constraint lets the array be searched as
        /// EFCMetadataObject values. Every entity type used below must itself be usable as an
        /// EFCMetadataObject and must expose MODIFICATIONTIME as a DateTime, or the calls would not
        /// compile. Entries are gathered in the order of the Concat chain at the end.
        /// </summary>
        public static List<DatabaseUsing> GetUsingIn<T>(KBLAnalyzerContext context, T[] data) where T : EFCMetadataObject
        {
            // A null array returns before the context is touched, so no query is built or run. An
            // empty array is not caught here. Every query is still built and enumerated at ToList,
            // and the list comes back empty because no row can be contained in an empty array.
            if (data == null)
                return new List<DatabaseUsing>();

            // Each set is kept in its own local so that the label delegate below can capture it.
            // The delegate reads the captured set each time it runs, not once when it is created.
            var dbset18 = context.KONFIG_BASE;
            // The label is the short display name of the DbSet object's runtime type, taken from
            // GetType on the set rather than on a row, so every entry from this block carries the
            // same label. Because this is a Func and not an Expression, it is never translated by
            // the provider; it runs in memory once per returned row.
            Func<DateTime, DatabaseUsing> fKONFIG_BASE = (x => new DatabaseUsing(x, dbset18.GetType().ShortDisplayName()));
            // Where and the first Select stay on IQueryable, so the test against data and the
            // projection to MODIFICATIONTIME are handed to the provider. Passing the Func to the
            // second Select binds it to Enumerable.Select, so from there on rows are handled in
            // memory. Distinct then runs as LINQ to Objects using DatabaseUsing's own equality.
            // The chain is still lazy at this point, and no query has run yet.
            var rKonfigBase = dbset18.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BASE).Distinct();

            // Every following block repeats the same pattern with a fresh local and a fresh
            // delegate. If a delegate were paired with the wrong set, nothing would fail; that
            // set's times would simply carry another set's label.
            var dbset19 = context.KONFIG_BASE_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fKONFIG_BASE_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset19.GetType().ShortDisplayName()));
            // Example: data holds two objects that each match a row here, and both rows have the
            // same MODIFICATIONTIME value t. The projection yields two equal DateTime values, and
            // the delegate turns them into two DatabaseUsing objects with time t and this set's
            // label. Distinct folds them into one entry only if DatabaseUsing equality compares
            // those values; otherwise both are kept.
            var rKonfigBaseCustomDefinition = dbset19.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BASE_CUSTOMDEFINITION).Distinct();

            var dbset20 = context.KONFIG_BASE_CUSTOMVALUE;
            Func<DateTime, DatabaseUsing> fKONFIG_BASE_CUSTOMVALUE = (x => new DatabaseUsing(x, dbset20.GetType().ShortDisplayName()));
            // The explicit type argument on Contains makes the array be read as a sequence of
            // EFCMetadataObject. Without it, the compiler would have to infer one element type
            // from both T and this set's entity type, and that fails whenever the two differ.
            var rKonfigBaseCustomValue = dbset20.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BASE_CUSTOMVALUE).Distinct();

            var dbset21 = context.KONFIG_BASEVARFIELD;
            Func<DateTime, DatabaseUsing> fKONFIG_BASEVARFIELD = (x => new DatabaseUsing(x, dbset21.GetType().ShortDisplayName()));
            var rKonfigBaseVarField = dbset21.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BASEVARFIELD).Distinct();

            var dbset22 = context.KONFIG_BELEG;
            Func<DateTime, DatabaseUsing> fKONFIG_BELEG = (x => new DatabaseUsing(x, dbset22.GetType().ShortDisplayName()));
            var rKonfigBeleg = dbset22.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BELEG).Distinct();

            var dbset23 = context.KONFIG_BELEG_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fKONFIG_BELEG_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset23.GetType().ShortDisplayName()));
            var rKonfigBelegCustomDefinition = dbset23.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BELEG_CUSTOMDEFINITION).Distinct();

            var dbset24 = context.KONFIG_BELEG_CUSTOMVALUE;
            Func<DateTime, DatabaseUsing> fKONFIG_BELEG_CUSTOMVALUE = (x => new DatabaseUsing(x, dbset24.GetType().ShortDisplayName()));
            var rKonfigBelegCustomValue = dbset24.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_BELEG_CUSTOMVALUE).Distinct();

            var dbset25 = context.KONFIG_CALCULATIONDATA;
            Func<DateTime, DatabaseUsing> fKONFIG_CALCULATIONDATA = (x => new DatabaseUsing(x, dbset25.GetType().ShortDisplayName()));
            var rKonfigCalculationData = dbset25.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_CALCULATIONDATA).Distinct();

            var dbset26 = context.KONFIG_DATAGLOBAL;
            Func<DateTime, DatabaseUsing> fKONFIG_DATAGLOBAL = (x => new DatabaseUsing(x, dbset26.GetType().ShortDisplayName()));
            var rKonfigDatalobal = dbset26.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_DATAGLOBAL).Distinct();

            var dbset27 = context.KONFIG_DATALOCAL;
            Func<DateTime, DatabaseUsing> fKONFIG_DATALOCAL = (x => new DatabaseUsing(x, dbset27.GetType().ShortDisplayName()));
            var rKonfigDataLocal = dbset27.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_DATALOCAL).Distinct();

            var dbset28 = context.KONFIG_DICTIONARY;
            Func<DateTime, DatabaseUsing> fKONFIG_DICTIONARY = (x => new DatabaseUsing(x, dbset28.GetType().ShortDisplayName()));
            var rKonfigDictionary = dbset28.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_DICTIONARY).Distinct();

            var dbset29 = context.KONFIG_EDITING;
            Func<DateTime, DatabaseUsing> fKONFIG_EDITING = (x => new DatabaseUsing(x, dbset29.GetType().ShortDisplayName()));
            // Only MODIFICATIONTIME is taken from a matched row, so the object's identity is gone
            // after this projection. An entry says when something in this set changed, not which
            // of the caller's objects it was.
            var rKonfigEditing = dbset29.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_EDITING).Distinct();

            var dbset30 = context.KONFIG_ENTRY;
            Func<DateTime, DatabaseUsing> fKONFIG_ENTRY = (x => new DatabaseUsing(x, dbset30.GetType().ShortDisplayName()));
            var rKonfigEntry = dbset30.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_ENTRY).Distinct();

            var dbset31 = context.KONFIG_FAVORITEBELEG;
            Func<DateTime, DatabaseUsing> fKONFIG_FAVORITEBELEG = (x => new DatabaseUsing(x, dbset31.GetType().ShortDisplayName()));
            var rKonfigFavoriteBeleg = dbset31.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_FAVORITEBELEG).Distinct();

            var dbset32 = context.KONFIG_FAVORITEPROJEKT;
            Func<DateTime, DatabaseUsing> fKONFIG_FAVORITEPROJEKT = (x => new DatabaseUsing(x, dbset32.GetType().ShortDisplayName()));
            var rKonfigFavoriteProjekt = dbset32.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_FAVORITEPROJEKT).Distinct();

            var dbset33 = context.KONFIG_MATERIALDATA;
            Func<DateTime, DatabaseUsing> fKONFIG_MATERIALDATA = (x => new DatabaseUsing(x, dbset33.GetType().ShortDisplayName()));
            var rKonfigMaterialData = dbset33.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_MATERIALDATA).Distinct();

            var dbset34 = context.KONFIG_PROJEKT;
            Func<DateTime, DatabaseUsing> fKONFIG_PROJEKT = (x => new DatabaseUsing(x, dbset34.GetType().ShortDisplayName()));
            var rKonfigProjekt = dbset34.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_PROJEKT).Distinct();

            var dbset35 = context.KONFIG_PROJEKT_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fKONFIG_PROJEKT_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset35.GetType().ShortDisplayName()));
            var rKonfigProjektCustomDefinition = dbset35.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_PROJEKT_CUSTOMDEFINITION).Distinct();

            var dbset36 = context.KONFIG_PROJEKT_CUSTOMVALUE;
            Func<DateTime, DatabaseUsing> fKONFIG_PROJEKT_CUSTOMVALUE = (x => new DatabaseUsing(x, dbset36.GetType().ShortDisplayName()));
            var rKonfigProjektCustomValue = dbset36.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_PROJEKT_CUSTOMVALUE).Distinct();

            var dbset37 = context.KONFIG_PROTOKOLL;
            Func<DateTime, DatabaseUsing> fKONFIG_PROTOKOLL = (x => new DatabaseUsing(x, dbset37.GetType().ShortDisplayName()));
            var rKonfigProtokoll = dbset37.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_PROTOKOLL).Distinct();

            var dbset38 = context.KONFIG_TEXT;
            Func<DateTime, DatabaseUsing> fKONFIG_TEXT= (x => new DatabaseUsing(x, dbset38.GetType().ShortDisplayName()));
            var rKonfigText = dbset38.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_TEXT).Distinct();

            var dbset39 = context.KONFIG_TEXTBELEG;
            Func<DateTime, DatabaseUsing> fKONFIG_TEXTBELEG = (x => new DatabaseUsing(x, dbset39.GetType().ShortDisplayName()));
            var rKonfigTextBeleg = dbset39.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_TEXTBELEG).Distinct();

            var dbset40 = context.KONFIG_TEXTPROJEKT;
            Func<DateTime, DatabaseUsing> fKONFIG_TEXTPROJEKT = (x => new DatabaseUsing(x, dbset40.GetType().ShortDisplayName()));
            var rKonfigTextProjekt = dbset40.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fKONFIG_TEXTPROJEKT).Distinct();

            // The FO sets follow the KONFIG sets. The numbers in the local names do not match
            // their position in the chain; only the order of the Concat calls decides when each
            // set is queried and where its entries land in the list.
            var dbset3 = context.FO_CONFIGURATORKP;
            Func<DateTime, DatabaseUsing> fFO_CONFIGURATORKP = (x => new DatabaseUsing(x, dbset3.GetType().ShortDisplayName()));
            var rFoConfiguratorKp = dbset3.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fFO_CONFIGURATORKP).Distinct();

            var dbset4 = context.FO_FORMEL;
            Func<DateTime, DatabaseUsing> fFO_FORMEL= (x => new DatabaseUsing(x, dbset4.GetType().ShortDisplayName()));
            var rFoFormel = dbset4.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fFO_FORMEL).Distinct();

            var dbset5 = context.FO_GUIDEFS;
            Func<DateTime, DatabaseUsing> fFO_GUIDEFS = (x => new DatabaseUsing(x, dbset5.GetType().ShortDisplayName()));
            var rFoGuiDefs = dbset5.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fFO_GUIDEFS).Distinct();

            var dbset6 = context.FO_GUIDEFSDICTIONARY;
            Func<DateTime, DatabaseUsing> fFO_GUIDEFSDICTIONARY = (x => new DatabaseUsing(x, dbset6.GetType().ShortDisplayName()));
            var rFoGuiDefDictionary = dbset6.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fFO_GUIDEFSDICTIONARY).Distinct();

            var dbset7 = context.FO_LOOKUP;
            Func<DateTime, DatabaseUsing> fFO_LOOKUP = (x => new DatabaseUsing(x, dbset7.GetType().ShortDisplayName()));
            var rFoLookup = dbset7.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fFO_LOOKUP).Distinct();

            // The STAMM sets form the last group of the chain. If any query throws, the exception
            // leaves through ToList after the earlier sets have already been read, and those
            // partial results are discarded because nothing is returned.
            var dbset41 = context.STAMM_ATTRDEF;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRDEF = (x => new DatabaseUsing(x, dbset41.GetType().ShortDisplayName()));
            var rStammAttrDef = dbset41.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRDEF).Distinct();

            var dbset42 = context.STAMM_ATTRDEFDICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRDEFDICTIONARY = (x => new DatabaseUsing(x, dbset42.GetType().ShortDisplayName()));
            var rStammAttrDefDictionary = dbset42.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRDEFDICTIONARY).Distinct();

            var dbset43 = context.STAMM_ATTRRANGEVAL;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRRANGEVAL = (x => new DatabaseUsing(x, dbset43.GetType().ShortDisplayName()));
            var rStammAttrRangevalCustomDefinition = dbset43.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRRANGEVAL).Distinct();

            var dbset44 = context.STAMM_ATTRRANGEVALDICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRRANGEVALDICTIONARY = (x => new DatabaseUsing(x, dbset44.GetType().ShortDisplayName()));
            var rStammAttrRangevalDictionary = dbset44.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRRANGEVALDICTIONARY).Distinct();

            var dbset45 = context.STAMM_ATTRVAL;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRVAL = (x => new DatabaseUsing(x, dbset45.GetType().ShortDisplayName()));
            var rStammAttrVal = dbset45.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRVAL).Distinct();

            var dbset46 = context.STAMM_ATTRVALDICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_ATTRVALDICTIONARY = (x => new DatabaseUsing(x, dbset46.GetType().ShortDisplayName()));
            var rStammAttrValDictionary = dbset46.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_ATTRVALDICTIONARY).Distinct();

            var dbset47 = context.STAMM_BASE;
            Func<DateTime, DatabaseUsing> fSTAMM_BASE = (x => new DatabaseUsing(x, dbset47.GetType().ShortDisplayName()));
            var rStammBase = dbset47.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BASE).Distinct();

            var dbset48 = context.STAMM_BASE_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fSTAMM_BASE_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset48.GetType().ShortDisplayName()));
            var rStammBaseCustomDefinition = dbset48.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BASE_CUSTOMDEFINITION).Distinct();

            var dbset49 = context.STAMM_BASE_CUSTOMVALUE;
            Func<DateTime, DatabaseUsing> fSTAMM_BASE_CUSTOMVALUE = (x => new DatabaseUsing(x, dbset49.GetType().ShortDisplayName()));
            var rStammBaseCustomValue = dbset49.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BASE_CUSTOMVALUE).Distinct();

            var dbset50 = context.STAMM_BASE_DOCUMENT;
            Func<DateTime, DatabaseUsing> fSTAMM_BASE_DOCUMENT = (x => new DatabaseUsing(x, dbset50.GetType().ShortDisplayName()));
            var rStammBaseDocument = dbset50.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BASE_DOCUMENT).Distinct();

            var dbset51 = context.STAMM_BASEVARFIELD;
            Func<DateTime, DatabaseUsing> fSTAMM_BASEVARFIELD = (x => new DatabaseUsing(x, dbset51.GetType().ShortDisplayName()));
            var rStammBaseVarfield = dbset51.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BASEVARFIELD).Distinct();

            var dbset52 = context.STAMM_BAUKASTEN;
            Func<DateTime, DatabaseUsing> fSTAMM_BAUKASTEN = (x => new DatabaseUsing(x, dbset52.GetType().ShortDisplayName()));
            var rStammBaukasten = dbset52.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BAUKASTEN).Distinct();

            var dbset53 = context.STAMM_BAUKASTEN_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fSTAMM_BAUKASTEN_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset53.GetType().ShortDisplayName()));
            var rStammBaukastenCustomDefinition = dbset53.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BAUKASTEN_CUSTOMDEFINITION).Distinct();

            var dbset54 = context.STAMM_BAUKASTEN_CUSTOMVALUE;
            Func<DateTime, DatabaseUsing> fSTAMM_BAUKASTEN_CUSTOMVALUE = (x => new DatabaseUsing(x, dbset54.GetType().ShortDisplayName()));
            var rStammBaukastenCustomValue = dbset54.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BAUKASTEN_CUSTOMVALUE).Distinct();

            var dbset55 = context.STAMM_BAUKASTENKP;
            Func<DateTime, DatabaseUsing> fSTAMM_BAUKASTENKP= (x => new DatabaseUsing(x, dbset55.GetType().ShortDisplayName()));
            var rStammBaukastenKp = dbset55.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_BAUKASTENKP).Distinct();

            var dbset56 = context.STAMM_CALCULATIONDATA;
            Func<DateTime, DatabaseUsing> fSTAMM_CALCULATIONDATA = (x => new DatabaseUsing(x, dbset56.GetType().ShortDisplayName()));
            // The same MODIFICATIONTIME found in two different sets gives two entries with
            // different labels. They differ in the label, so the final Distinct can merge them
            // only if DatabaseUsing equality ignores the label.
            var rStammCalculationData = dbset56.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_CALCULATIONDATA).Distinct();

            var dbset57 = context.STAMM_CATEGORIES;
            Func<DateTime, DatabaseUsing> fSTAMM_CATEGORIES = (x => new DatabaseUsing(x, dbset57.GetType().ShortDisplayName()));
            var rStammCategories = dbset57.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_CATEGORIES).Distinct();

            var dbset58 = context.STAMM_CATEGORIESDICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_CATEGORIESDICTIONARY = (x => new DatabaseUsing(x, dbset58.GetType().ShortDisplayName()));
            var rStammCategoriesDictionary = dbset58.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_CATEGORIESDICTIONARY).Distinct();

            var dbset59 = context.STAMM_CLASSDICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_CLASSDICTIONARY = (x => new DatabaseUsing(x, dbset59.GetType().ShortDisplayName()));
            var rStammClassDictionary = dbset59.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_CLASSDICTIONARY).Distinct();

            var dbset60 = context.STAMM_CLASSIFICATION;
            Func<DateTime, DatabaseUsing> fSTAMM_CLASSIFICATION = (x => new DatabaseUsing(x, dbset60.GetType().ShortDisplayName()));
            var rStammClassification = dbset60.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_CLASSIFICATION).Distinct();

            var dbset61 = context.STAMM_DGCOMMENT;
            Func<DateTime, DatabaseUsing> fSTAMM_DGCOMMENT = (x => new DatabaseUsing(x, dbset61.GetType().ShortDisplayName()));
            var rStammDgComment = dbset61.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGCOMMENT).Distinct();

            var dbset62 = context.STAMM_DGTEMPLATE;
            Func<DateTime, DatabaseUsing> fSTAMM_DGTEMPLATE = (x => new DatabaseUsing(x, dbset62.GetType().ShortDisplayName()));
            var rStammDGTemplate = dbset62.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGTEMPLATE).Distinct();

            var dbset63 = context.STAMM_DGTEMPLATEKP;
            Func<DateTime, DatabaseUsing> fSTAMM_DGTEMPLATEKP = (x => new DatabaseUsing(x, dbset63.GetType().ShortDisplayName()));
            var rStammDGTemplateKp = dbset63.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGTEMPLATEKP).Distinct();

            var dbset64 = context.STAMM_DGTEMPLATEKPMATRIX;
            Func<DateTime, DatabaseUsing> fSTAMM_DGTEMPLATEKPMATRIX = (x => new DatabaseUsing(x, dbset64.GetType().ShortDisplayName()));
            var rStammDGTemplateKpMatrix = dbset64.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGTEMPLATEKPMATRIX).Distinct();

            var dbset65 = context.STAMM_DGTEXTMODULE;
            Func<DateTime, DatabaseUsing> fSTAMM_DGTEXTMODULE = (x => new DatabaseUsing(x, dbset65.GetType().ShortDisplayName()));
            var rStammDGTextModule = dbset65.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGTEXTMODULE).Distinct();

            var dbset66 = context.STAMM_DGTEXTWDH;
            Func<DateTime, DatabaseUsing> fSTAMM_DGTEXTWDH = (x => new DatabaseUsing(x, dbset66.GetType().ShortDisplayName()));
            var rStammDGTextWdh = dbset66.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DGTEXTWDH).Distinct();

            var dbset67 = context.STAMM_DICTIONARY;
            Func<DateTime, DatabaseUsing> fSTAMM_DICTIONARY = (x => new DatabaseUsing(x, dbset67.GetType().ShortDisplayName()));
            // The Contains test against an entity is translated by EF Core, not by this code. If
            // the comparison cannot be translated for some set, the error appears when ToList
            // reaches that set's query, not when this line runs.
            var rStammDictionary = dbset67.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_DICTIONARY).Distinct();

            var dbset68 = context.STAMM_FIRMA;
            Func<DateTime, DatabaseUsing> fSTAMM_FIRMA = (x => new DatabaseUsing(x, dbset68.GetType().ShortDisplayName()));
            var rStammFirma = dbset68.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_FIRMA).Distinct();

            var dbset69 = context.STAMM_FIRMA_CUSTOMDEFINITION;
            Func<DateTime, DatabaseUsing> fSTAMM_FIRMA_CUSTOMDEFINITION = (x => new DatabaseUsing(x, dbset69.GetType().ShortDisplayName()));
            // This is the last set in the chain. A new set needs both a block like this one and
            // its own Concat entry below. A query that is built but never concatenated is never
            // enumerated, so its rows would be dropped without any error.
            var rStammFirmaCustomDefnition = dbset69.Where(x => data.Contains<EFCMetadataObject>(x)).Select(x => x.MODIFICATIONTIME).Select(fSTAMM_FIRMA_CUSTOMDEFINITION).Distinct();



            // Every result is an IEnumerable by now, so this is Enumerable.Concat. ToList pulls
            // the sequences in turn and starts each set's query only after the previous one is
            // used up, giving 57 separate queries on the same context in a fixed order. The final
            // Distinct removes duplicates across sets as well as within them, again by
            // DatabaseUsing equality. ToList materializes everything, so the caller never receives
            // a deferred query tied to the context.
            return rKonfigBase
                .Concat(rKonfigBaseCustomDefinition)
                .Concat(rKonfigBaseCustomValue)
                .Concat(rKonfigBaseVarField)
                .Concat(rKonfigBeleg)
                .Concat(rKonfigBelegCustomDefinition)
                .Concat(rKonfigBelegCustomValue)
                .Concat(rKonfigCalculationData)
                .Concat(rKonfigDatalobal)
                .Concat(rKonfigDataLocal)
                .Concat(rKonfigDictionary)
                .Concat(rKonfigEditing)
                .Concat(rKonfigEntry)
                .Concat(rKonfigFavoriteBeleg)
                .Concat(rKonfigFavoriteProjekt)
                .Concat(rKonfigMaterialData)
                .Concat(rKonfigProjekt)
                .Concat(rKonfigProjektCustomDefinition)
                .Concat(rKonfigProjektCustomValue)
                .Concat(rKonfigProtokoll)
                .Concat(rKonfigText)
                .Concat(rKonfigTextBeleg)
                .Concat(rKonfigTextProjekt)
                .Concat(rFoConfiguratorKp)
                .Concat(rFoFormel)
                .Concat(rFoGuiDefs)
                .Concat(rFoGuiDefDictionary)
                .Concat(rFoLookup)
                .Concat(rStammAttrDef)
                .Concat(rStammAttrDefDictionary)
                .Concat(rStammAttrRangevalCustomDefinition)
                .Concat(rStammAttrRangevalDictionary)
                .Concat(rStammAttrVal)
                .Concat(rStammAttrValDictionary)
                .Concat(rStammBase)
                .Concat(rStammBaseCustomDefinition)
                .Concat(rStammBaseCustomValue)
                .Concat(rStammBaseDocument)
                .Concat(rStammBaseVarfield)
                .Concat(rStammBaukasten)
                .Concat(rStammBaukastenCustomDefinition)
                .Concat(rStammBaukastenCustomValue)
                .Concat(rStammBaukastenKp)
                .Concat(rStammCalculationData)
                .Concat(rStammCategories)
                .Concat(rStammCategoriesDictionary)
                .Concat(rStammClassDictionary)
                .Concat(rStammClassification)
                .Concat(rStammDgComment)
                .Concat(rStammDGTemplate)
                .Concat(rStammDGTemplateKp)
                .Concat(rStammDGTemplateKpMatrix)
                .Concat(rStammDGTextModule)
                .Concat(rStammDGTextWdh)
                .Concat(rStammDictionary)
                .Concat(rStammFirma)
                .Concat(rStammFirmaCustomDefnition)
                .Distinct()
            .ToList();
        }
    }
}
