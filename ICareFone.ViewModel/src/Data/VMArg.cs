/*
 * Event arguments carrying a fixed input value and a return value that a handler can set.
 */
using System;

namespace ICareFone.ViewModel.Data
{
    public class VMArg<T1, T2> : EventArgs
    {
        public VMArg(T1 para)
        {
            ParaObj = para;
        }
        public T1 ParaObj { get; }

        public T2 ReturnObj { get; set; }
    }        
}
