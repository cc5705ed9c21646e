/*
 * Hands out an NLog Logger; FbLogger names it after its calling class.
 */
using NLog;

namespace Talrotro.FunctionBuilder.Common.Logging
{
    public interface IFbLogger
    {
        Logger GetCurrentClassLogger();
    }
}
