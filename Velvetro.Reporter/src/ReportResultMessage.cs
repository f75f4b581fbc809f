/*
 * Result of a report run: the inherited request ids plus archive item type, content type, file
 * name, action and notify flag that describe the produced file.
 */
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class ReportResultMessage : ReportRequestMessage
    {
        [IsPositive]
        public PredefinedArchiveItemType ArchiveItemType { get; set; }

        /// <summary>
        /// Plain Required leaves AllowEmptyStrings at its default of false, so an empty or
        /// whitespace string fails here as it does for FileName.
        /// </summary>
        [Required]
        public string ContentType { get; set; }

        [Required]
        public bool ShouldNotify { get; set; }

        [Required]
        public string FileName { get; set; }

        [Required]
        public PredefinedAction Action { get; set; }
    }
}
