using System;

namespace CommonRegister.Models
{
    /// <summary>
    /// An argument sent from a view model to the views, with the answer they give back.
    /// </summary>
    class VMArg<T1, T2> : EventArgs
    {
        public VMArg(T1 arg)
        {
            Arg = arg;
        }

        public T1 Arg { get; }

        public T2 ReturnObj { get; set; }
    }
}
