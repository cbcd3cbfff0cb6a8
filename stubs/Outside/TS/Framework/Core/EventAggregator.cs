// Stand-in for the maker's TS.Framework.Core event aggregator (not published): Subscribe and
// Publish on the calling thread, handing on to Caliburn.Micro.EventAggregator.
using Caliburn.Micro;

namespace TS.Framework.Core
{
    public class EventAggregator : Caliburn.Micro.EventAggregator
    {
        public void Subscribe(object subscriber)
        {
            this.SubscribeOnPublishedThread(subscriber);
        }

        public void Publish(object message)
        {
            this.PublishOnCurrentThreadAsync(message).GetAwaiter().GetResult();
        }
    }
}
