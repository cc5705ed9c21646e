using System.Diagnostics;
using System.Runtime.CompilerServices;
using NLog;

namespace Talrotro.FunctionBuilder.Common.Logging
{
    public class FbLogger : IFbLogger
    {
        // The logger is named after the class that calls this method.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Logger GetCurrentClassLogger()
        {
            return LogManager.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName);
        }
    }
}
