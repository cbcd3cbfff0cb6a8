// Stand-in for the maker's TS.Service.IFeedbackService (not published): sends user feedback.
namespace TS.Service
{
    public interface IFeedbackService
    {
        event FeedbackCompletedEventHandler FeedbackCompletedEvent;
        void Feedback(int productId, string email, string content, string attachment);
        void ReportFile(string productId, string file, ref string zipFile);
    }
}
