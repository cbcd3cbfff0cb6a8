// Stand-in for the maker's TS.Framework.Core.IHandle<T> (not published): a synchronous message
// handler that Caliburn.Micro's event aggregator delivers to through its own IHandle<T>.
using System.Threading;
using System.Threading.Tasks;

namespace TS.Framework.Core
{
    public interface IHandle<TMessage> : Caliburn.Micro.IHandle<TMessage>
    {
        void Handle(TMessage message);

        Task Caliburn.Micro.IHandle<TMessage>.HandleAsync(TMessage message, CancellationToken cancellationToken)
        {
            Handle(message);
            return Task.CompletedTask;
        }
    }
}
