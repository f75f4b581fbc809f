/*
 * Carries identifying context for telemetry events: app, correlation, session, tenant, resource,
 * cohort and user. Every string starts as "N/A", so a new instance already satisfies the
 * [Required] checks. ResourceType starts as UNDEFINED.
 */
using System.ComponentModel.DataAnnotations;
using Velvetro.Framework.Enums;

namespace Velvetro.Framework.Telemetry
{
    public class TelemetryContext : ITelemetryContext
    {
        public TelemetryContext()
        { 
            AppName   = "N/A";
            Cohort    = "N/A";
            CorrelationId     = "N/A";
            SessionId   = "N/A";
            TenantId    = "N/A";
            ResourceType    = PredefinedResourceType.UNDEFINED;
            ResourceId  = "N/A";
            UserId      = "N/A";
        }

        /// <summary>
        /// With AllowEmptyStrings false, empty or whitespace-only text fails as well as null.
        /// </summary>
        [Required(AllowEmptyStrings = false)]
        public string AppName { get; set; }

        [Required(AllowEmptyStrings = false)]

        public string CorrelationId { get; set; }
        
        [Required(AllowEmptyStrings = false)]

        public string SessionId { get; set; }
        
        [Required(AllowEmptyStrings = false)]

        public string TenantId { get; set; }
        
        /// <summary>
        /// Required only rejects null, which a non-nullable enum never is, so any ResourceType
        /// value passes.
        /// </summary>
        [Required(AllowEmptyStrings = false)]

        public PredefinedResourceType ResourceType { get; set; }
        
        [Required(AllowEmptyStrings = false)]

        public string ResourceId { get; set; }        
        
        [Required(AllowEmptyStrings = false)]

        public string Cohort { get; set; }        
        [Required(AllowEmptyStrings = false)]

        public string UserId { get; set; }

        /// <summary>
        /// Copies every property into a new instance. Because strings are immutable, later changes
        /// to either copy leave the other untouched.
        /// </summary>
        public TelemetryContext Clone()
        {
            return new TelemetryContext()
            {
                AppName = AppName,
                ResourceId = ResourceId,
                ResourceType = ResourceType,
                Cohort = Cohort,
                CorrelationId = CorrelationId,
                SessionId = SessionId,
                TenantId = TenantId,
                UserId = UserId
            };
        }
    }
}
