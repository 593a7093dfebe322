/*
 * Lists the named entries that can be read from an error report's additional-info text. Each name
 * carries AdditionalInfoRegex patterns that recognise the line holding it. Every pattern is
 * anchored with ^, allows leading whitespace and whitespace around the separator, and captures the
 * value in group 1 with (.+), so a key with no character at all after the separator does not
 * match. Variants cover German and English labels, spacing and hyphen differences, and keys
 * written between asterisks, escaped as \*.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WelriRen.Model
{
    /// <summary>
    /// Values rise in tens and mostly begin a new hundred for each group named by the comments.
    /// ApplicationServer (440) continues the memory hundreds, the SQL Server group runs on to 600
    /// and 610, and Language (730) follows the CPU keys.
    /// </summary>
    public enum ErrorReportAdditionalInfoName 
    {
    	/// <summary>
    	/// Trace: "  Version = 2.1" matches the first pattern, where \s* absorbs the spaces around
    	/// =, leaving 2.1 in group 1. The third pattern reads the same value from an *Application*
    	/// key.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Version\s*=\s*(.+)", @"^\s*Version\s*:\s*(.+)", @"^\s*\*Application\*\s*=\s*(.+)")]
    	Version = 000,

    	/// <summary>
    	/// Only the first three members accept a colon separator; every later pattern requires =.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Common Language Runtime\s*=\s*(.+)", @"^\s*Common Language Runtime\s*:\s*(.+)")]
    	CommonLanguageRuntime = 10,

    	[AdditionalInfoRegex(@"^\s*Quellcode\s*=\s*(.+)", @"^\s*Source Code\s*=\s*(.+)", @"^\s*Source Code\s*:\s*(.+)")]
    	SourceCode = 20,


    	// Login-Info
    	[AdditionalInfoRegex(@"^\s*Benutzername\s*=\s*(.+)", @"^\s*Username\s*=\s*(.+)", @"^\s*User\s*Name\s*=\s*(.+)", @"^\s*\*UserName\*\s*=\s*(.+)")]
    	Username = 030,

    	[AdditionalInfoRegex(@"^\s*Authentifizierung\s*=\s*(.+)", @"^\s*Authentication\s*=\s*(.+)")]
    	Authentication = 040,

    	/// <summary>
    	/// Because of the ^ anchor, "Login Language = …" cannot also match the plain Language key's
    	/// Language\s*= pattern.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Login-Sprache\s*=\s*(.+)", @"^\s*Login Language\s*=\s*(.+)", @"^\s*Login-Language\s*=\s*(.+)")]
    	LoginLanguage = 050,

    	[AdditionalInfoRegex(@"^\s*Login-Profil\s*=\s*(.+)", @"^\s*Login Profile\s*=\s*(.+)", @"^\s*Login-Profile\s*=\s*(.+)")]
    	LoginProfile = 060,


    	// DB-Info
    	[AdditionalInfoRegex(@"^\s*Datenbankserver\s*=\s*(.+)", @"^\s*Database Server\s*=\s*(.+)", @"^\s*Database\s*Server\s*=\s*(.+)", @"^\s*\*DatabaseHost\*\s*=\s*(.+)")]
    	DatabaseServer = 100,

    	[AdditionalInfoRegex(@"^\s*Datenbankname\s*=\s*(.+)", @"^\s*Database Name\s*=\s*(.+)", @"^\s*Database\s*Name\s*=\s*(.+)", @"^\s*\*DatabaseName\*\s*=\s*(.+)")]
    	DatabaseName = 110,


        // PC-Info
    	[AdditionalInfoRegex(@"^\s*Logfile\s*=\s*(.+)", @"^\s*Log File\s*=\s*(.+)", @"^\s*Log\s*File\s*=\s*(.+)")]
        LogFile = 120,

    	[AdditionalInfoRegex(@"^\s*Programmverzeichnis\s*=\s*(.+)", @"^\s*Program Directory\s*=\s*(.+)", @"^\s*Application Directory\s*=\s*(.+)", @"^\s*Program Folder\s*=\s*(.+)")]
    	ProgramDirectory = 130,

    	/// <summary>
    	/// App\. requires a literal period after App; the App\s*Settings variant matches the label
    	/// written without it.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*App\.\s*Settings\s*Ordner\s*=\s*(.+)", @"^\s*App\s*Settings\s*Folder\s*=\s*(.+)", @"^\s*Application\s*Settings\s*Folder\s*=\s*(.+)", @"^\s*App\.\s*Settings\s*Folder\s*=\s*(.+)")]
    	AppSettingsFolder = 140,


    	// FP-Info
    	[AdditionalInfoRegex(@"^\s*Selektierte\s*Beleg-ID\s*=\s*(.+)", @"^\s*Selected\s*Document\s*ID\s*=\s*(.+)", @"^\s*Selected\s*Document-ID\s*=\s*(.+)", @"^\s*Selected\s*Proposal\s*ID\s*=\s*(.+)")]
    	SelectedDocumentId = 200,

    	/// <summary>
    	/// Selected\s*Document\s*ID on SelectedDocumentId does not match these lines, since
    	/// Internal sits between Selected and Document.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Selektierte\s*interne\s*Beleg\s*ID\s*=\s*(.+)", @"^\s*Selected\s*Internal\s*Document\s*ID\s*=\s*(.+)", @"^\s*Selected\s*Internal\s*Proposal\s*ID\s*=\s*(.+)")]
    	SelectedInternalDocumentId = 210,

    	/// <summary>
    	/// The variants accept Web-API, WebAPI and Web API; \s* between words also lets the words
    	/// run together.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Client\s*Automation\s*Web-API\s*Host\s*=\s*(.+)", @"^\s*Client\s*Automation\s*WebAPI\s*Host\s*=\s*(.+)", @"^\s*Client\s*Automation\s*Web\s*API\s*Host\s*=\s*(.+)")]
    	ClientAutomationWebApiHost = 220,


    	// Terminal-Info
    	[AdditionalInfoRegex(@"^\s*Terminalsitzung-ID\s*=\s*(.+)", @"^\s*Terminal\s*Session\s*ID\s*=\s*(.+)", @"^\s*Terminal\s*Session-ID\s*=\s*(.+)", @"^\s*\*TerminalSessionId\*\s*=\s*(.+)")]
    	TerminalSessionId = 300,

    	[AdditionalInfoRegex(@"^\s*Lokalisierung\s*=\s*(.+)", @"^\s*Localization\s*=\s*(.+)", @"^\s*\*Localization\*\s*=\s*(.+)")]
    	Localization = 310,

    	/// <summary>
    	/// Computer and machine name labels, plain or between asterisks, all resolve to this one
    	/// member.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Rechnername\s*=\s*(.+)", @"^\s*Computer\s*Name\s*=\s*(.+)", @"^\s*Machine\s*Name\s*=\s*(.+)", @"^\s*\*ComputerName\*\s*=\s*(.+)", @"^\s*\*MachineName\*\s*=\s*(.+)")]
    	ComputerName = 320,


    	// Memory-Info
    	[AdditionalInfoRegex(@"^\s*Eigener\s*Speicher\s*=\s*(.+)", @"^\s*Private\s*Memory\s*=\s*(.+)", @"^\s*Own\s*Memory\s*=\s*(.+)", @"^\s*\*PrivateMemoryUsed\*\s*=\s*(.+)", @"^\s*Private\s*Memory\s*Used\s*=\s*(.+)")]
    	PrivateMemory = 400,

    	[AdditionalInfoRegex(@"^\s*Physischer\s*Speicher\s*=\s*(.+)", @"^\s*Physical\s*Memory\s*=\s*(.+)", @"^\s*\*PhysicalMemoryUsed\*\s*=\s*(.+)", @"^\s*Physical\s*Memory\s*Used\s*=\s*(.+)")]
    	PhysicalMemory = 410,

    	/// <summary>
    	/// Memory\s*Used\s*= is anchored at the line start, so "Private Memory Used = …" and
    	/// "Physical Memory Used = …" do not count as UsedMemory; they match PrivateMemory and
    	/// PhysicalMemory.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Verwendeter\s*Speicher\s*=\s*(.+)", @"^\s*Used\s*Memory\s*=\s*(.+)", @"^\s*Memory\s*Used\s*=\s*(.+)", @"^\s*\*PagedMemoryUsed\*\s*=\s*(.+)")]
    	UsedMemory = 420,

    	[AdditionalInfoRegex(@"^\s*Speicherbereinigung\s*=\s*(.+)", @"^\s*Garbage\s*Collection\s*=\s*(.+)", @"^\s*Memory\s*Cleanup\s*=\s*(.+)", @"^\s*Memory\s*Garbage\s*Collector\s*=\s*(.+)", @"^\s*\*MemoryGarbageCollector\*\s*=\s*(.+)")]
    	GarbageCollection = 430,


    	// Database Analyse info
    	[AdditionalInfoRegex(@"^\s*Anwendungsserver\s*=\s*(.+)", @"^\s*Application\s*Server\s*=\s*(.+)", @"^\s*\*ApplicationHost\*\s*=\s*(.+)")]
    	ApplicationServer = 440,


    	// SQL Server Info
    	[AdditionalInfoRegex(@"^\s*SQL-Server\s*Anmeldemethode\s*=\s*(.+)", @"^\s*SQL\s*Server\s*Authentication\s*Method\s*=\s*(.+)", @"^\s*SQL-Server\s*Authentication\s*Method\s*=\s*(.+)", @"^\s*SQL\s*Server\s*Login\s*Method\s*=\s*(.+)", @"^\s*\*SqlServerLoginMethod\*\s*=\s*(.+)")]
    	SqlServerAuthenticationMethod = 500,

    	/// <summary>
    	/// A bare "SQL Server = …" or *SqlServer* line is also read as the product version. "SQL
    	/// Server Authentication Method = …" is not, because = must follow Server after optional
    	/// whitespace.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Produktversion\s*=\s*(.+)", @"^\s*Product\s*Version\s*=\s*(.+)", @"^\s*\*ProductBuildLevel\*\s*=\s*(.+)", @"^\s*SQL\s*Server\s*=\s*(.+)", @"^\s*\*SqlServer\*\s*=\s*(.+)")]
    	ProductVersion = 510,

    	/// <summary>
    	/// "Major Version = …" does not reach Version's ^\s*Version pattern, since Major comes
    	/// first on the line.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Hauptversion\s*=\s*(.+)", @"^\s*Major\s*Version\s*=\s*(.+)", @"^\s*Main\s*Version\s*=\s*(.+)", @"^\s*\*MajorVersion\*\s*=\s*(.+)")]
    	MajorVersion = 520,

    	[AdditionalInfoRegex(@"^\s*Kleinere\s*Version\s*=\s*(.+)", @"^\s*Minor\s*Version\s*=\s*(.+)", @"^\s*\*MinorVersion\*\s*=\s*(.+)")]
    	MinorVersion = 530,

    	[AdditionalInfoRegex(@"^\s*Service\s*Pack-Stufe\s*=\s*(.+)", @"^\s*Service\s*Pack\s*Level\s*=\s*(.+)", @"^\s*\*ServicePackLevel\*\s*=\s*(.+)")]
    	ServicePackLevel = 540,

    	[AdditionalInfoRegex(@"^\s*Edition\s*=\s*(.+)", @"^\s*\*EngineEdition\*\s*=\s*(.+)")]
    	Edition = 550,

    	/// <summary>
    	/// Compatibility\s*Level\s*= cannot match "Compatibility Level as Integer = …" because "as"
    	/// stands between Level and =, so that form has its own patterns.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Kompatibilitätsstufe\s*als\s*Integer\s*=\s*(.+)", @"^\s*Compatibility\s*Level\s*as\s*Integer\s*=\s*(.+)", @"^\s*Compatibility\s*Level\s*=\s*(.+)", @"^\s*\*CompatibilityLevel\*\s*=\s*(.+)", @"^\s*\*CompatibilityLevelAsInteger\*\s*=\s*(.+)", @"^\s*Compatibility\s*Mode\s*=\s*(.+)")]
    	CompatibilityLevel = 560,

    	/// <summary>
    	/// Autom\. matches the literal period of the abbreviated German label.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Autom\.\s*Verkleinerung\s*=\s*(.+)", @"^\s*Auto\s*Shrink\s*=\s*(.+)", @"^\s*Automatic\s*Shrink\s*=\s*(.+)", @"^\s*\*AutoShrink\*\s*=\s*(.+)")]
    	AutoShrink = 570,

    	/// <summary>
    	/// The German label contains ü, so the text must carry that character rather than a
    	/// spelled-out form.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Verschlüsselt\s*=\s*(.+)", @"^\s*Encrypted\s*=\s*(.+)", @"^\s*\*Encrypted\*\s*=\s*(.+)")]
    	Encrypted = 580,

    	[AdditionalInfoRegex(@"^\s*Textabgleich\s*=\s*(.+)", @"^\s*Collation\s*=\s*(.+)", @"^\s*Text\s*Collation\s*=\s*(.+)", @"^\s*\*CollationType\*\s*=\s*(.+)")]
    	Collation = 590,

    	/// <summary>
    	/// Is Clustered and Is clustered are listed separately, one for each capitalisation of the
    	/// second word.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Ist\s*geclustert\s*=\s*(.+)", @"^\s*Is\s*Clustered\s*=\s*(.+)", @"^\s*\*IsClustered\*\s*=\s*(.+)", @"^\s*Is\s*clustered\s*=\s*(.+)")]
    	IsClustered = 600,

    	/// <summary>
    	/// Max\. Connections needs its own pattern because Max\s*Connections allows no period.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*Maximale\s*Verbindungen\s*=\s*(.+)", @"^\s*Maximum\s*Connections\s*=\s*(.+)", @"^\s*Max\s*Connections\s*=\s*(.+)", @"^\s*\*MaxConnections\*\s*=\s*(.+)", @"^\s*Max\.\s*Connections\s*=\s*(.+)")]
    	MaxConnections = 610,


    	// CPU Info
    	[AdditionalInfoRegex(@"^\s*CPU\s*Auslastung\s*=\s*(.+)", @"^\s*CPU\s*Usage\s*=\s*(.+)", @"^\s*CPU\s*Utilization\s*=\s*(.+)", @"^\s*\*CPUBusyTime\*\s*=\s*(.+)")]
    	CpuUsage = 700,

    	[AdditionalInfoRegex(@"^\s*CPU\s*Pausenzeit\s*=\s*(.+)", @"^\s*CPU\s*Idle\s*Time\s*=\s*(.+)", @"^\s*CPU\s*Pause\s*Time\s*=\s*(.+)", @"^\s*\*CPUIdleTime\*\s*=\s*(.+)")]
    	CpuIdleTime = 710,

    	/// <summary>
    	/// / has no special meaning in .NET regular expressions, so I/O matches literally; the IO
    	/// variant covers the key written without the slash.
    	/// </summary>
    	[AdditionalInfoRegex(@"^\s*I/O\s*Auslastungszeit\s*=\s*(.+)", @"^\s*I/O\s*Usage\s*Time\s*=\s*(.+)", @"^\s*IO\s*Usage\s*Time\s*=\s*(.+)", @"^\s*I/O\s*Busy\s*Time\s*=\s*(.+)", @"^\s*\*IOBusyTime\*\s*=\s*(.+)")]
    	IoUsageTime = 720,


    	// Additional Info
    	[AdditionalInfoRegex(@"^\s*Sprache\s*=\s*(.+)", @"^\s*Language\s*=\s*(.+)", @"^\s*\*Language\*\s*=\s*(.+)")]
    	Language = 730,
    }
}
