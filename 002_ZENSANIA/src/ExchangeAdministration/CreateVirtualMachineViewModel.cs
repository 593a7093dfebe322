/*
 * Declares CreateVirtualMachineViewModel, a view model derived from ViewModelBase that also
 * implements IEmailDestinationsViewModel.
 */
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Threading;
using ZENSANIA.CredentialManager;
using ZENSANIA.DatabaseManager;
using ZENSANIA.DatabaseManager.Contracts;
using ZENSANIA.DatabaseManager.Contracts.Access;
using ZENSANIA.DatabaseManager.Contracts.Model;
using ZENSANIA.DatabaseManager.Helper.Translation;
using ZENSANIA.DatabaseManager.Logging;
using ZENSANIA.DatabaseManager.Mvvm;
using ZENSANIA.DatabaseManager.Mvvm.ViewModels;
using ZENSANIA.DatabaseManager.ViewModel.EmailInfo;
using ZENSANIA.DatabaseManager.WindowsCredentialManager;
using ExchangeAdministration.Factories;
using ExchangeAdministration.Helpers;
using ExchangeAdministration.Model;
using ExchangeAdministration.Model.Generic;
using ExchangeAdministration.Model.Ribbon;
using ExchangeAdministration.Properties;
using Syncfusion.Windows.Tools.Controls;

namespace ExchangeAdministration;

/// <summary>
/// The class body declares no fields, properties or methods. Its state, change notification and any
/// IEmailDestinationsViewModel members it satisfies come from ViewModelBase or from the interface
/// itself.
/// </summary>
public class CreateVirtualMachineViewModel : ViewModelBase, IEmailDestinationsViewModel
{
}
