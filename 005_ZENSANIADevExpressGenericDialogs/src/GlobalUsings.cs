// The dialog files use the WPF and DevExpress core types without their own using directives.
global using System.Windows;
global using System.Windows.Controls;
global using DevExpress.Xpf.Core;
