using System;
using Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Result;

namespace Welbetor.IA.iPCS.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// Failure of a CIM call, with the result and the detail code it ends in.
    /// </summary>
    public class CIMException : Exception
    {
        public AgentResult Result { get; private set; }

        public ErrorCodeDetailCIMAgent ErrorCode { get; private set; }

        public CIMException(
            AgentResult result,
            ErrorCodeDetailCIMAgent errorCode,
            string message,
            Exception inner)
            : base(message, inner)
        {
            this.Result = result;
            this.ErrorCode = errorCode;
        }
    }
}
