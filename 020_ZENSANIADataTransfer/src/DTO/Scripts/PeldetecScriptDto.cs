/*
 * Wraps a list of PeldetecScriptDefinition objects so that several script definitions travel as
 * one object.
 */
using ZENSANIA.DataTransfer.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA.DataTransfer.DTO.Scripts
{
    [System.Serializable]
    [DataContract(Namespace = "OperationResult")]
    public class PeldetecScriptDto : IDto
    {
        [DataMember]
        public List<PeldetecScriptDefinition> PeldetecScriptDefinitions { get; set; }
    }
}
