using System;

namespace ZENSANIA.DatabaseManager.Contracts.Properties
{
    /// <summary>
    /// Code-analysis annotation: the value marked is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    /// <summary>
    /// Code-analysis annotation: the method marked raises PropertyChanged for the member named.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
    {
    }
}
