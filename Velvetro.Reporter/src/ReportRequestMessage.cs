/*
 * Base of every report request: the tenant, user and container ids and the container type, which
 * the derived messages inherit and which all carry the IsPositive check.
 */
using Velvetro.Framework.Validation;
using System;

namespace Velvetro.Reporter
{
    public class ReportRequestMessage
    {
        [IsPositive]
        public Guid TenantId { get; set; }

        [IsPositive]
        public Guid UserId { get; set; }

        [IsPositive]
        public Guid ContainerId { get; set; }

        [IsPositive]
        public long ContainerType { get; set; }
    }
}
