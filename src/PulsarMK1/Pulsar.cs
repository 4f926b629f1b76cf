/*
 * Enumerates token categories and the none, break and continue control signals.
 */
namespace PulsarMK1
{
    internal enum TokenKind
    {
        Number,
        String,
        Identifier,
        Operator,
        Punctuation,
        End
    }

    internal enum Signal
    {
        None,
        Break,
        Continue
    }
}
