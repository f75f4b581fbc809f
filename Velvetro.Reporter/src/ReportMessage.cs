/*
 * Message carrying a payload string of a given message type for one user, plus a notify flag; it
 * stands alone rather than deriving from ReportRequestMessage.
 */
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace Velvetro.Reporter
{
    public class ReportMessage
    {
        [IsPositive]
        public PredefinedReportMessageType MessageType { get; set; }

        [IsPositive]
        public Guid UserId { get; set; }

        /// <summary>
        /// With AllowEmptyStrings set to false, an empty or whitespace-only payload fails
        /// validation as well as null.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string Payload { get; set; }

        public bool ShouldNotify { get; set; }
    }
}
