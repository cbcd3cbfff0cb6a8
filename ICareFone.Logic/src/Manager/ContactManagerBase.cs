/*
 * Gives each contact wrapper a ContactManager obtained from IoC, which the subclasses call and
 * attach event handlers to.
 */
using TS.Foundation.Data.Contact;
using TS.Foundation.Data.File;
using TS.Foundation.Message.Contact;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;

namespace ICareFone.Logic.Manager
{
    public class ContactManagerBase :ManagerBase
    {
        protected  ContactManager _iContactManager = IoC.GetOrNewSigton<ContactManager>(true);
    }
}
