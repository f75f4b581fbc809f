/*
 * A combo entry for a buyer identity type: the enum value and its localized text.
 */
using Velvetro.Esir.Enums;

namespace Velvetro.Selmero.POS.Models;

public class IdentityType
{
    public PredefinedIdentityType Id { get; set; }

    public string Text { get; set; }
}
