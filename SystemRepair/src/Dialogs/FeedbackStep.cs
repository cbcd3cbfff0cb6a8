/*
 * Defines the four stages of a feedback form: input, sending, succeeded, failed.
 */
namespace SystemRepair.Dialogs
{
    public enum FeedbackStep
    {
        Input,
        Sending,
        Succeed,
        Failed
    }
}
