/*
 * Lets a model round its own decimal fields; a call with no argument uses four.
 */
namespace Velvetro.Framework.Data;

public interface IRoundable
{
    /// <summary>
    /// Round decimal values of model to a given number of decimals
    /// </summary>
    /// <param name="decimals">fraction part to round to (default 4)</param>
    void Round(int decimals = 4);
}
