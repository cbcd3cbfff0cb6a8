/*
 * Message backup index: sms_file_path lists session files that ParseJsonInfo reads in order.
 */
using System;

namespace ICareFone.ViewModel.VMJsonData
{
    public class SMS_JsonMessageInfo
    {

        public String[] sms_file_path
        {
            get;
            set;
        }
        public Int32 sms_session_size
        {
            get;
            set;
        }
    }
}
