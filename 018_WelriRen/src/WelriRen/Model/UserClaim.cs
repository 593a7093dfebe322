/*
 * Permission claims, each with an explicit number and, on every member but UseWordEditor, a
 * System.ComponentModel Category attribute naming its functional group; several Administration
 * members also carry RequiresAdmin. Declaration order does not follow the numbers: UseProduct (0),
 * UseWordEditor (60), ViewCompanies (209) and UseTools (1115) sit away from their numeric
 * neighbours, and the Administration and Billing groups each appear in more than one block.
 * Enum.GetValues returns members sorted by value, so it starts with UseProduct, and
 * default(UserClaim) is UseProduct. Every value is distinct, so a new claim needs an unused number
 * as well as the Category of its group.
 */
using System.ComponentModel;

namespace WelriRen.Model
{
    public enum UserClaim
    {
        /// <summary>
        /// ErrorReports claims occupy 10 to 80, but 60 inside that range belongs to the
        /// uncategorised UseWordEditor, declared much later.
        /// </summary>
        [Category("ErrorReports")]
        SubmitErrorReport = 10,

        [Category("ErrorReports")]
        ViewErrorManagement = 11,

        /// <summary>
        /// Numbers in this group are not contiguous: no member takes 12 to 14, 16 to 19 or 22 to
        /// 24.
        /// </summary>
        [Category("ErrorReports")]
        SplitAndMergeErrors = 15,

        [Category("ErrorReports")]
        ViewErrorReports = 20,

        [Category("ErrorReports")]
        ViewErrorAssignments = 21,

        [Category("ErrorReports")]
        ViewErrorReportDebugDetails = 25,

        [Category("ErrorReports")]
        ViewAllErrorReportsForCompany = 30,

        /// <summary>
        /// ViewErrors at 40 is followed directly by the three exception views at 41, 42 and 43.
        /// </summary>
        [Category("ErrorReports")]
        ViewErrors = 40,

        [Category("ErrorReports")]
        ViewExceptionErrors = 41,
        [Category("ErrorReports")]
        ViewScriptExceptionErrors = 42,
        [Category("ErrorReports")]
        ViewPluginExceptionErrors = 43,

        /// <summary>
        /// The company-wide views take 50 and 51; the next ErrorReports claim jumps to 70.
        /// </summary>
        [Category("ErrorReports")]
        ViewAllErrorsForCompany = 50,

        [Category("ErrorReports")]
        ViewCommentsForCompany = 51,

        /// <summary>
        /// Error editing claims from ViewErrorReportLog to ModifyError run consecutively from 70 to
        /// 77, with SendErrorComment following at 80.
        /// </summary>
        [Category("ErrorReports")]
        ViewErrorReportLog = 70,

        [Category("ErrorReports")]
        SetErrorPriority = 71,

        [Category("ErrorReports")]
        MoveErrorToProduct = 72,

        [Category("ErrorReports")]
        UseWordEditorForErrors = 73,

        [Category("ErrorReports")]
        SetErrorStatus = 74,

        [Category("ErrorReports")]
        SetErrorType = 75,

        [Category("ErrorReports")]
        AssingErrorDeveloper = 76,

        [Category("ErrorReports")]
        ModifyError = 77,

        /// <summary>
        /// Can submit comments to a error
        /// </summary>
        [Category("ErrorReports")]
        SendErrorComment = 80,


        /// <summary>
        /// ScriptRequests claims use 85 to 96; the 97 and 98 that follow belong to Support, not to
        /// this group.
        /// </summary>
        [Category("ScriptRequests")]
        UseScriptRequests = 85,

        [Category("ScriptRequests")]
        ViewScriptRequestAssignments = 89,

        [Category("ScriptRequests")]
        ViewScriptRequests = 90,

        [Category("ScriptRequests")]
        SubmitScriptRequests = 95,

        [Category("ScriptRequests")]
        ManageScriptEditRequests = 96,

        [Category("Support")]
        UseSupportTasks = 97,

        /// <summary>
        /// Separate from DeveloperViewCustomerLog (112) under Development; the two are distinct
        /// claims with distinct numbers.
        /// </summary>
        [Category("Support")]
        SupportViewCustomerLog = 98,

        /// <summary>
        /// Development claims take 101 to 112; the number 100 is unused.
        /// </summary>
        [Category("Development")]
        UseDevelopmentTasks = 101,

        [Category("Development")]
        UseArchive = 102,

        [Category("Development")]
        ViewAllError = 110, // Can view all errors

        [Category("Development")]
        ViewUnassignedErrors = 111, // Can view unassigned errors

        /// <summary>
        /// Counterpart of SupportViewCustomerLog (98), filed under Development with its own number.
        /// </summary>
        [Category("Development")]
        DeveloperViewCustomerLog = 112,

        /// <summary>
        /// Can use the basic functions of tasks
        /// </summary>
        [Category("Tasks")]
        CreateTask = 150,

        /// <summary>
        /// Tasks claims run from 150 to 187 with gaps at 153 to 154, 161 to 164, 169 and 176 to
        /// 179.
        /// </summary>
        [Category("Tasks")]
        ModifyTask = 151,

        [Category("Tasks")]
        SetTaskPriority = 152,

        /// <summary>
        /// Can use the basic functions of tasks
        /// </summary>
        [Category("Tasks")]
        ViewTasks = 155,

        /// <summary>
        /// ViewTaskDescription is a separate claim from ViewTasks (155), one number above it.
        /// </summary>
        [Category("Tasks")]
        ViewTaskDescription = 156,

        [Category("Tasks")]
        AddTaskComment = 157,

        [Category("Tasks")]
        CreateInternalTasks = 158,

        [Category("Tasks")]
        ViewInternalTasks = 159,

        [Category("Tasks")]
        ViewAllTasksForCompany = 160,

        [Category("Tasks")]
        ViewTaskAttributes = 165,

        [Category("Tasks")]
        ModifyTaskAttributes = 166,

        [Category("Tasks")]
        ViewTaskLinks = 167,

        /// <summary>
        /// ModifyTaskUserGroups is at 168; the next Tasks claim skips 169 and starts the 170 block.
        /// </summary>
        [Category("Tasks")]
        ModifyTaskUserGroups = 168,
    
        [Category("Tasks")]
        ViewTaskAssignees = 170,

        [Category("Tasks")]
        ViewTaskCreator = 171,

        /// <summary>
        /// Assignment and status claims for tasks run consecutively from 170 to 175.
        /// </summary>
        [Category("Tasks")]
        AssignTasks = 172,

        [Category("Tasks")]
        SetTaskStatus = 173,

        [Category("Tasks")]
        TaskMoveToProduct = 174,

        [Category("Tasks")]
        AssignTaskDeveloper = 175,

        /// <summary>
        /// From ManageTaskLinks at 180, the remaining Tasks claims run without gaps up to
        /// UseTaskBoards at 187.
        /// </summary>
        [Category("Tasks")]
        ManageTaskLinks = 180,

        [Category("Tasks")]
        SetTaskDepartment = 181,

        [Category("Tasks")]
        SetTaskSupportAndDeveloper = 182,
        [Category("Tasks")]
        SetTaskResponsiblePerson = 183,
        [Category("Tasks")]
        UseWordEditorForTasks = 184,
        [Category("Tasks")]
        UseQuickTaskWeb = 185,
        [Category("Tasks")]
        ManageTaskBoards = 186,
        [Category("Tasks")]
        UseTaskBoards = 187,

        /// <summary>
        /// No administration in case of an administrator.
        /// </summary>
        [Category("Administration")]
        UseProduct = 0,

        /// <summary>
        /// Follows UseProduct (0) in the first Administration block, 200 to 240; only ManageUsers,
        /// ManageCompanies, DeleteCompanies, ViewCompanies, ManageReleaseConfigurationForCompanies
        /// and ManageProducts in it carry RequiresAdmin.
        /// </summary>
        [Category("Administration")]
        [RequiresAdmin]
        ManageUsers = 200,

        [Category("Administration")]
        [RequiresAdmin]
        ManageCompanies = 210,

        [Category("Administration")]
        [RequiresAdmin]
        DeleteCompanies = 211,

        /// <summary>
        /// Declared after DeleteCompanies (211) but valued 209, so sorting by value puts it before
        /// ManageCompanies (210).
        /// </summary>
        [Category("Administration")]
        [RequiresAdmin]
        ViewCompanies = 209,

        [Category("Administration")]
        [RequiresAdmin]
        ManageReleaseConfigurationForCompanies = 212,

        /// <summary>
        /// ManageNotifications, MaintenanceFunctions and UseHangfireDashboard carry only a
        /// Category, without RequiresAdmin.
        /// </summary>
        [Category("Administration")]
        ManageNotifications = 220,

        [Category("Administration")]
        [RequiresAdmin]
        ManageProducts = 221,

        [Category("Administration")]
        MaintenanceFunctions = 230,

        [Category("Administration")]
        UseHangfireDashboard = 240,

        /// <summary>
        /// The only member without a Category attribute, so a Category lookup on it finds none; its
        /// value 60 falls inside the ErrorReports range.
        /// </summary>
        UseWordEditor = 60,

        /// <summary>
        /// Status claims run from 371 to 450, mostly in steps of ten, with 371 and 372 adjacent.
        /// </summary>
        [Category("Status")]
        SetStatusAssign = 371,

        [Category("Status")]
        SetStatusInProgress = 372,

        [Category("Status")]
        SetStatusUserActionRequired = 380,

        [Category("Status")]
        SetStatusFinished = 390,

        [Category("Status")]
        SetStatusOnClientSide = 400,

        [Category("Status")]
        SetStatusNotReproducible = 410,

        [Category("Status")]
        ResetStatus = 420,

        [Category("Status")]
        ChangeStatus = 430,

        /// <summary>
        /// ChangeErrorDescription is filed under Status, not ErrorReports, despite its error
        /// subject.
        /// </summary>
        [Category("Status")]
        ChangeErrorDescription = 440,

        /// <summary>
        /// Valued 450, apart from SetStatusOnClientSide at 400.
        /// </summary>
        [Category("Status")]
        SetStatusFixedOnClientSide = 450,

        /// <summary>
        /// AccountSettings has this single member at 500.
        /// </summary>
        [Category("AccountSettings")]
        SubscribeSystemEvents = 500,

        /// <summary>
        /// Changelog claims take 550, 551, 560 and 570.
        /// </summary>
        [Category("Changelog")]
        ModifyChangelog = 550,

        [Category("Changelog")]
        ChangeChangelogSupportSeverity = 551,

        [Category("Changelog")]
        ViewChangelog = 560,

        [Category("Changelog")]
        ViewFailedTaskChangelogs = 570,

        /// <summary>
        /// First Billing block, 600 to 620; ViewBillingDocuments and ModifyBillingDocuments form a
        /// second one at 2200 and 2210.
        /// </summary>
        [Category("Billing")]
        ViewBillingHours = 600,

        [Category("Billing")]
        ModifyBillingHours = 610,

        [Category("Billing")]
        SetBillingHourStatus = 620,

        /// <summary>
        /// Statistic claims run 700 to 730; the detailed variants of error and task statistics sit
        /// one above their basic claim.
        /// </summary>
        [Category("Statistic")]
        ViewDatabaseStatistic = 700,

        [Category("Statistic")]
        ViewErrorStatistics = 710,

        [Category("Statistic")]
        ViewDetailedErrorStatistics = 711,

        [Category("Statistic")]
        ViewTaskStatistics = 720,

        [Category("Statistic")]
        ViewDetailedTaskStatistics = 721,

        [Category("Statistic")]
        ViewUserStatistics = 730,

        /// <summary>
        /// Documentation claims take 740 to 753, with viewing below 750 and modifying from 750 up.
        /// </summary>
        [Category("Documentation")]
        ViewDocumentation = 740,

        [Category("Documentation")]
        ViewDocumentationAccessRights = 741,

        [Category("Documentation")]
        ViewProductDocumentation = 742,

        [Category("Documentation")]
        MoveDocumentToProduct = 745,

        [Category("Documentation")]
        ModifyDocuments = 750,

        [Category("Documentation")]
        ModifyDocumentationFolder = 751,

        [Category("Documentation")]
        ModifyDocumentationAccessRights = 752,

        [Category("Documentation")]
        ModifyDocumentationApplyAccessRightsToSubElements = 753,

        /// <summary>
        /// IconLibrary claims step by ten from 800 to 830.
        /// </summary>
        [Category("IconLibrary")]
        ViewIconLibrary = 800,

        [Category("IconLibrary")]
        ModifyIconLibrary = 810,

        [Category("IconLibrary")]
        ManageIconLibrarySets = 820,

        [Category("IconLibrary")]
        ManageIcons = 830,


        /// <summary>
        /// ReleaseManagement claims span 900 to 981, and the number 904 is unused between the
        /// download claims.
        /// </summary>
        [Category("ReleaseManagement")]
        ViewReleases = 900,

        /// <summary>
        /// View releases that have not yet been tested
        /// </summary>
        [Category("ReleaseManagement")]
        ViewUncheckedReleases = 901,

        /// <summary>
        /// Is able to download release
        /// </summary>
        [Category("ReleaseManagement")]
        DownloadRelease = 902,

        /// <summary>
        /// Is able to download test versions
        /// </summary>
        [Category("ReleaseManagement")]
        DownloadTestVersion = 903,
        [Category("ReleaseManagement")]
        DownloadPreConfiguredSetup = 905,
        [Category("ReleaseManagement")]
        ViewReleaseVersionDetail = 910,
        [Category("ReleaseManagement")]
        AddReleaseComment = 911,
        [Category("ReleaseManagement")]
        SetTestedForOthers = 912,

        /// <summary>
        /// The plugin claims are 920 and 921, so viewing and editing sit next to each other.
        /// </summary>
        [Category("ReleaseManagement")]
        ViewUploadReleasePlugins = 920,
        [Category("ReleaseManagement")]
        EditReleasePlugins = 921,

        /// <summary>
        /// Is able to setup release configurations
        /// </summary>
        [Category("ReleaseManagement")]
        UploadRelease = 950,

        /// <summary>
        /// ReleaseManagementAdministration (960) comes before the appsettings and
        /// must-be-in-version pairs at 970/971 and 980/981.
        /// </summary>
        [Category("ReleaseManagement")]
        ReleaseManagementAdministration = 960,

        [Category("ReleaseManagement")]
        ManageExistingReleases = 965,
        [Category("ReleaseManagement")]
        ViewReleaseAppsettings = 970,
        [Category("ReleaseManagement")]
        ManageReleaseAppsettings = 971,
        [Category("ReleaseManagement")]
        ViewMustBeInVersion = 980,
        [Category("ReleaseManagement")]
        ManageMustBeInVersion = 981,

        /// <summary>
        /// Starts the second Administration block, 1010 to 1199, declared after ReleaseManagement;
        /// its first members carry RequiresAdmin.
        /// </summary>
        [Category("Administration")]
        [RequiresAdmin]
        ManageClaimGroups = 1010,

        /// <summary>
        /// Declared before 1020 but valued 1115, between EditCustomValues (1110) and
        /// SubscribeAllTasks (1199), and unlike its neighbours ManageClaimGroups and
        /// ManageUserGroups it carries no RequiresAdmin.
        /// </summary>
        [Category("Administration")]
        UseTools = 1115,

        /// <summary>
        /// Management of usergroup
        /// </summary>
        [Category("Administration")]
        [RequiresAdmin]
        ManageUserGroups = 1020,

        [Category("Administration")]
        [RequiresAdmin]
        ManageCustomTypes = 1030,

        [Category("Administration")]
        [RequiresAdmin]
        UseMaintenance = 1040,

        [Category("Administration")]
        [RequiresAdmin]
        ArchiveErrors = 1050,

        /// <summary>
        /// From here to SubscribeAllTasks, Administration claims carry only a Category, without
        /// RequiresAdmin.
        /// </summary>
        [Category("Administration")]
        ViewNotificationDashboard = 1060,

        [Category("Administration")]
        SubscribeAllReports = 1080, // can subscribe all errors and tasks

        /// <summary>
        /// SubscribeAllErrors (1090) and SubscribeAllTasks (1199) are separate claims from
        /// SubscribeAllReports at 1080.
        /// </summary>
        [Category("Administration")]
        SubscribeAllErrors = 1090,

        [Category("Administration")]
        ViewCustomValues = 1100,

        [Category("Administration")]
        EditCustomValues = 1110,

        [Category("Administration")]
        SubscribeAllTasks = 1199,

        /// <summary>
        /// Contacts claims step by five from 1200 to 1210.
        /// </summary>
        [Category("Contacts")]
        ViewContacts = 1200,

        [Category("Contacts")]
        EditContacts = 1205,

        [Category("Contacts")]
        DeleteContacts = 1210,

        /// <summary>
        /// FileTransfer claims step by two from 1220 to 1228.
        /// </summary>
        [Category("FileTransfer")]
        FileTransferViewFiles = 1220,

        [Category("FileTransfer")]
        FileTransferUploadFiles = 1222,

        [Category("FileTransfer")]
        FileTransferModifyFiles = 1224,

        [Category("FileTransfer")]
        FileTransferDeleteFiles = 1226,

        [Category("FileTransfer")]
        FileTransferViewRoot = 1228,

        /// <summary>
        /// Calendar claims take 1300, 1305 to 1308 and 1310.
        /// </summary>
        [Category("Calendar")]
        ViewHolidayCalendar = 1300,

        [Category("Calendar")]
        EditHolidayCalendar = 1305,

        [Category("Calendar")]
        EditHolidayCalendarForOthers = 1306,

        [Category("Calendar")]
        ViewHolidayStatistics = 1307,

        [Category("Calendar")]
        ViewOthersHolidayEvents = 1308,

        [Category("Calendar")]
        DeleteHolidayCalendar = 1310,

        /// <summary>
        /// ClientTools has this single member at 2010.
        /// </summary>
        [Category("ClientTools")]
        UseClientTools = 2010,

        /// <summary>
        /// Second Billing block; the first is at 600 to 620.
        /// </summary>
        [Category("Billing")]
        ViewBillingDocuments = 2200,

        [Category("Billing")]
        ModifyBillingDocuments = 2210,

        /// <summary>
        /// WorkingHours claims start at 2301, not 2300, and continue at 2310, 2320 and 2330.
        /// </summary>
        [Category("WorkingHours")]
        ViewWorkingHours = 2301,

        [Category("WorkingHours")]
        ModifyWorkingHour = 2310,

        [Category("WorkingHours")]
        ManageWorkingHourForAllUsers = 2320,

        [Category("WorkingHours")]
        UsePunchClock = 2330,

        /// <summary>
        /// OplLists claims start at 2401, then step by ten to 2460, with ManageOplAdditionalFiles
        /// at 2425.
        /// </summary>
        [Category("OplLists")]
        ViewOplListsManagement = 2401,

        [Category("OplLists")]
        ModifyOplListsManagement = 2410,

        [Category("OplLists")]
        ViewOplLists = 2420,

        [Category("OplLists")]
        ManageOplAdditionalFiles = 2425,

        [Category("OplLists")]
        ModifyOplLists = 2430,

        [Category("OplLists")]
        SubscribeAllOplLists = 2440,

        [Category("OplLists")]
        ViewOplEntryDocument = 2450,

        [Category("OplLists")]
        ModifyOplEntryDocument = 2460,

        /// <summary>
        /// UsageAnalysis claims are 2501 and 2520.
        /// </summary>
        [Category("UsageAnalysis")]
        ViewUsageAnalysis = 2501,

        [Category("UsageAnalysis")]
        UploadUsageAnalysis = 2520,

        [Category("CustomerCockpit")]
        ViewCustomerCockpit = 2600,

        [Category("CustomerCockpit")]
        ModifyNotes = 2610,

        /// <summary>
        /// AccessCodes claims take 2700, 2710 and 2712.
        /// </summary>
        [Category("AccessCodes")]
        UseUnlockCodes = 2700,

        [Category("AccessCodes")]
        CreateLoginCodes = 2710,

        [Category("AccessCodes")]
        CreateSqlCodes = 2712,

        /// <summary>
        /// Crm claims step by ten from 2800 to 2850.
        /// </summary>
        [Category("Crm")]
        UseCompanyDetails = 2800,

        [Category("Crm")]
        EditCompany = 2810,

        [Category("Crm")]
        ViewCrmEvents = 2820,

        [Category("Crm")]
        EditCrmEvents = 2830,

        [Category("Crm")]
        ViewCrmCompanies = 2840,

        [Category("Crm")]
        EditCrmCompanies = 2850,

        /// <summary>
        /// FunctionDocumentation claims run from 3000 to 3040, with the localization claims packed
        /// between 3015 and 3027.
        /// </summary>
        [Category("FunctionDocumentation")]
        AccessFunctionDocumentation = 3000,

        [Category("FunctionDocumentation")]
        EditFunctionDefinitions = 3010,

        [Category("FunctionDocumentation")]
        ViewProductLocalizations = 3015,

        [Category("FunctionDocumentation")]
        EditProductLocalizationTerms = 3016,

        [Category("FunctionDocumentation")]
        EditProductLocalizations = 3020,

        [Category("FunctionDocumentation")]
        ImportLanguageTable = 3021,

        [Category("FunctionDocumentation")]
        ImportLocalizationExcelFiles = 3022,

        [Category("FunctionDocumentation")]
        ApproveLocalizationChanges = 3025,

        [Category("FunctionDocumentation")]
        ManageLockedProductLocalization = 3027,

        [Category("FunctionDocumentation")]
        ViewPictures = 3030,

        [Category("FunctionDocumentation")]
        EditPictures = 3040,

        /// <summary>
        /// LicenseManagement holds the highest values, 3100 and 3110.
        /// </summary>
        [Category("LicenseManagement")]
        ViewLicenseManagement = 3100,

        [Category("LicenseManagement")]
        EditLicenseManagement = 3110,
    }
}
