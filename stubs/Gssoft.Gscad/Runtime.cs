// Stand-in for the CAD host's .NET API (Gssoft.Gscad.Runtime), written from the library's calls;
// a real plug-in build uses the host's own assemblies instead.
using System;

namespace Gssoft.Gscad.Runtime
{
    public enum ErrorStatus
    {
        UserBreak,
        DuplicateRecordName,
        InvalidInput,
        WasErased,
        NullObjectId,
        KeyNotFound,
        FileNotFound,
        RegappIdNotFound
    }

    /// <summary>
    /// The host's error: its Message is "e" followed by the status name, such as "eUserBreak".
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus) : base("e" + errorStatus)
        {
        }
    }

    public class DisposableWrapper : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// The host's status-bar meter, shown on the console: its message at Start, and at Stop how
    /// far it got, such as "Working: 600/600".
    /// </summary>
    public class ProgressMeter : DisposableWrapper
    {
        private string message;
        private int limit;
        private int position;

        public void Start(string displayString)
        {
            message = displayString;
            position = 0;
            Console.WriteLine(message);
        }

        public void SetLimit(int max)
        {
            limit = max;
        }

        public void MeterProgress()
        {
            if (position < limit)
            {
                position++;
            }
        }

        public void Stop()
        {
            Console.WriteLine($"{message}: {position}/{limit}");
        }
    }
}
