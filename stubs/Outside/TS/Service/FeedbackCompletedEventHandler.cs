// Stand-in for the maker's TS.Service.FeedbackCompletedEventHandler (not published).
namespace TS.Service
{
    public delegate void FeedbackCompletedEventHandler(bool succeed);
}
