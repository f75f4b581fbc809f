/*
 * Command ids for the scheduler: general commands sit below 100 and the EFAKTURE ones from 101.
 */
namespace Velvetro.Framework.Scheduler;

public enum PredefinedSchedulerCommand
{
    UNDEFINED = 0,

    EMAIL_REGISTER_WELCOME = 1,

    PAYMENT_ORDER_REPORT_CREATE = 2,

    TENANT_ONBOARDING = 10,

    EFAKTURE_DOWNLOAD_ARTIFACTS = 101,

    EFAKTURE_NOTIFICATIONS_SUBSCRIBE = 102,

    EFAKTURE_NOTIFICATIONS_PROCESS = 103
}
