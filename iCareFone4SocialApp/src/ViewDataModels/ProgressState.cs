
/*
 * The four states a task's progress can be in: waiting, working, finished or failed.
 */
namespace iCareFone4SocialApp.ViewDataModels
{
    public enum ProgressState
    {
        Waiting,
        Working,
        Finished,
        Error
    }
}
