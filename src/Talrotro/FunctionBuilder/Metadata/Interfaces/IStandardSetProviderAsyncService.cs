/*
 * Starts fetching a set of key-description entries, with both inputs null by default, and finishes
 * when the IAsyncResult from Begin is passed to End.
 */
using System;
using System.Collections.Generic;
using Talrotro.FunctionBuilder.Common.Tuples;
using Talrotro.FunctionBuilder.Metadata.Data.Interfaces;

namespace Talrotro.FunctionBuilder.Metadata.Interfaces
{
    public interface IStandardSetProviderAsyncService
    {
        IAsyncResult BeginGetValuesOfSet(IFunctionData functionData = null, object additionalInformation = null);
        IEnumerable<KeyDescriptionTuple> EndGetValuesOfSet(IAsyncResult asyncResult);
    }
}
