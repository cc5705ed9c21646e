/*
 * A Begin/End pair: End takes the IAsyncResult that Begin returned and yields TOut.
 */
using System;

namespace Talrotro.FunctionBuilder.Common.Interfaces
{
    public interface IAsyncService<TIn, TOut>
    {
        IAsyncResult BeginGetValuesOfSet(TIn value);
        TOut EndGetValuesOfSet(IAsyncResult asyncResult);
    }
}
