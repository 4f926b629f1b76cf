/*
 * Error for faults in a Pulsar program, carrying the source line, or 0 when no line applies.
 */
using System;

namespace PulsarMK1
{
    internal sealed class PulsarException : Exception
    {
        public readonly int LineNumber;

        public PulsarException(string message, int lineNumber = 0)
            : base(message)
        {
            LineNumber = lineNumber;
        }
    }
}
