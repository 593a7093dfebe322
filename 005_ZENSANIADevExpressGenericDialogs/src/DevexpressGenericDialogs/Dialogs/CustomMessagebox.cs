/*
 * Declares an internal class with no members, so it holds no state and offers no behavior.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using ZENSANIA.DevExpressGenericDialogs.Interface;
using ZENSANIA.DevExpressGenericDialogs.Model;
using System.Security.Policy;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace DevexpressGenericDialogs.Dialogs
{
    internal class CustomMessageBox
    {

    }
}
