/*
 * Declares enumerations in two namespaces: release download kinds under Taldevan.Shared.Model, and
 * status, type and placeholder sets under WelriRen.Model. Most members have explicit numbers,
 * often in steps of ten, so their integers do not depend on position. The placeholder enums have
 * none, so they number from zero in declaration order.
 */
using System;
using System.ComponentModel;


namespace Taldevan.Shared.Model
{
    /// <summary>
    /// Zip is 0, so it is the value of an unset DownloadType, as in ReleaseDownloadParameter.Type.
    /// </summary>
    public enum DownloadType
    {
        Zip = 0,
        Setup = 10
    }
}

namespace WelriRen.Model
{
    public enum AdditionalInformationType
    {
        AdditionalInformation = 10
    }

    /// <summary>
    /// Declaration order differs from numeric order. ErrorOnClientSide (35) sits between Fixed (30)
    /// and NotReproducible (36), and Open (100) and Closed (110) come last.
    /// </summary>
    public enum ApplicationErrorStatus
    {
        /// <summary>
        /// Category resolves to the System.ComponentModel attribute, and its numeric prefixes make
        /// ordinal sorting give New, InProgress, Finished. Each of the three categories has exactly
        /// one member with CategoryType. Every member's ButtonType matches its category's type:
        /// Primary, Warning or Success.
        /// </summary>
        [Category("1. New"), CategoryType("Primary"), ButtonType("Primary")]
        New = 0,
        [Category("1. New")][ButtonType("Primary")]
        Assigned = 10,
        [Category("2. InProgress"), CategoryType("Warning"), ButtonType("Warning")]
        InProgress = 20,
        [Category("2. InProgress")][ButtonType("Warning")]
        CustomerActionRequired = 25,
        [Category("3. Finished")][ButtonType("Success")]
        Fixed = 30,
        [Category("2. InProgress")][ButtonType("Warning")]
        ErrorOnClientSide = 35,
        [Category("3. Finished"), CategoryType("Success")][ButtonType("Success")]
        NotReproducible = 36,
        [Category("3. Finished")][ButtonType("Success")]
        Tested = 40,
        [Category("3. Finished")][ButtonType("Success")]
        Archived = 50,
        [Category("3. Finished")][ButtonType("Success")]
        FixedOnClientSide = 60,
        [Category("1. New")][ButtonType("Primary")]
        Open = 100,
        [Category("3. Finished")][ButtonType("Success")]
        Closed = 110
    }

    public enum ApplicationErrorType
    {
        Exception = 0,
        ScriptException = 10,
        PluginException = 20,
        ExternalSourceException = 30,
        DatabaseError = 40
    }

    public enum AppsettingType
    {
        Internal = 0,
        Customer = 1,
        CustomerEditable = 2
    }

    public enum AppsettingUpdateMode
    {
        Add = 0,
        AddOrUpdate = 1
    }

    public enum AdditionalErrorFileType
    {
        Exception = 0,
        Other = 10,
        WordFile = 20,
        ExcelFile = 30,
        ExportedProposal = 40
    }

    public enum BillingDocumentHistoryType
    {
        Created = 10,
        Modified = 20,
        ExternalFileModified = 30,
        BillingHoursModified = 40,
        DocumentLinked = 50,
        Comment = 60
    }

    public enum BillingDocumentLinkType
    {
        None = 0
    }

    /// <summary>
    /// Values rise in declaration order (0, 50, 75, 100, 200), so numeric comparison follows that
    /// sequence.
    /// </summary>
    public enum BillingDocumentStatus
    {
        None = 0,
        WorkCompleted = 50,
        Invoiced = 75,
        Paid = 100,
        Completed = 200
    }

    public enum BillingDocumentType
    {
        Invoice = 10,
        Order = 20,
        Maintenance = 30
    }

    /// <summary>
    /// No explicit values, so inserting or reordering members shifts the integers of those after
    /// them; Description is currently 8.
    /// </summary>
    public enum BillingDocumentsNotificationPlaceholder
    {
        Number,
        Name,
        Customer,
        Product,
        Creator,
        CreatedDate,
        Status,
        BillingDocumentGuid,
        Description
    }

    public enum BillingHourHistoryType
    {
        Created = 10,
        Modified = 20,
        Comment = 30,
        StatusChanged = 40
    }

    /// <summary>
    /// Only None (0, the default) and Deleted (99) are defined.
    /// </summary>
    public enum BillingHourStatus
    {
        None = 0,
        Deleted = 99
    }

    public enum BillingHourType
    {
        BillingRelevant = 10,
        NotRelevantForBilling = 20
    }

    /// <summary>
    /// Same implicit numbering from zero; Product is currently 20.
    /// </summary>
    public enum BillingHoursNotificationPlaceholder
    {
        Id,
        Number,
        Title,
        Status,
        Hours,
        ConsultingDays,
        Trip,
        Nights,
        Tags,
        Remark,
        CreatedFromElementNumber,
        CreatedFromElementUrl,
        HistoryEntry,
        ExecuterName,
        Date,
        CustomerName,
        CreatedDate,
        CreatedBy,
        ModifiedBy,
        ModifiedDate,
        Product
    }

    public enum ChangelogNotificationPlaceholder
    {
        Id,
        Number,
        Type,
        Title,
        Version,
        Description,
        CreatedDate,
        CreatedBy,
        ModifiedBy,
        ModifiedDate,
        Product,
        Component
    }

    public enum CompanyActivityStatus
    {
        New = 10,
        InProgress = 20,
        Finished = 30
    }

    public enum CompanyActivityType
    {
        Undefined = 0,
        Call = 10,
        Document = 20,
        Meeting = 30,
        Task = 40,
        Other = 50
    }

    public enum CompanyAssociationType
    {
        Owns = 10,
        Knows = 20
    }

    public enum ContactNotificationPlaceholder
    {
        FullName,
        CreatedDate,
        CreatedBy,
        ModifiedBy,
        ModifiedDate
    }

    /// <summary>
    /// Active is 0, so an unset ContactStatus reads as Active.
    /// </summary>
    public enum ContactStatus
    {
        Active = 0,
        InActive = 5,
        Deleted = 10
    }

    public enum ContactType
    {
        SuperOfficeImport = 10
    }
}
