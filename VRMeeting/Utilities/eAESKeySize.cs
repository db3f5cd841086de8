/*
 * Each member's value is a key length in bits, which Key divides by eight.
 */
namespace Utilities
{
    public enum eAESKeySize
    {
        KS128 = 128,
        KS192 = 192,
        KS256 = 256,
    }
}
