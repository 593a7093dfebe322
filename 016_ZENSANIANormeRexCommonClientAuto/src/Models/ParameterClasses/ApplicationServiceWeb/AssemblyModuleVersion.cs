namespace ZENSANIA.NormeRex.Common.ClientAutomationWebApi.Contracts.Models.ParameterClasses.ApplicationServiceWeb
{
    using System;
    using System.Runtime.CompilerServices;

    using ZENSANIA.DataTransfer.DTO.Releaser;

    /// <summary>
    /// TypeForwardedFrom names another assembly for this type, so serializers that honour the
    /// attribute can resolve that assembly-qualified name to this class.
    /// </summary>
    [TypeForwardedFrom("ZENSANIA.Brick.ModuleVersion.RM.Contracts, Version=99.99.99.99, Culture=neutral, PublicKeyToken=3de8d1a4421c4450")]
    public class AssemblyModuleVersion
    {
        public ModuleVersion Version
        {
            get;
            set;
        }

        public DateTime CompileDate
        {
            get;
            set;
        }

        public string Company
        {
            get;
            set;
        }

        public string Product
        {
            get;
            set;
        }

        public string CopyRight
        {
            get;
            set;
        }

        public AssemblyModuleVersion() { }

        public AssemblyModuleVersion(Version version, DateTime compileDate)
        {
            Version = new ModuleVersion(version);
            CompileDate = compileDate;
        }
    }
}
