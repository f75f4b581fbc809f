/*
 * Shape of a structured error body read by GetPfrException: a message plus per-property error
 * lists, and both lists start empty when the JSON omits them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Velvetro.Selmero.POS.Data.Pfr;

public class PfrError
{
    public string Message { get; set; } = null;

    public IList<ModelState> ModelState { get; set; } = new List<ModelState>();
}


public class ModelState
{
    public string Property { get; set; } = null;

    public IList<string> Errors { get; set; } = new List<string>();
}
