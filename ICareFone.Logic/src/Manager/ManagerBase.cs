/*
 * Empty layer over ProcessBase that MediaManagerBase derives from.
 */
using TS.Foundation.Message;

namespace ICareFone.Logic.Manager
{
    public class ManagerBase : ProcessBase
    {
    }
}
