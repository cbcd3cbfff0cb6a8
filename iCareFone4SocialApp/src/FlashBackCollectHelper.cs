/*
 * Connects one shared FlashBackCollect instance to the app's logging, report sending and crash
 * reporting. FlashBackLog routes log calls to the root log4net logger, and GAManager forwards
 * reports to GAHelper's asynchronous sender. StartProgram and CloseProgram only delegate to that
 * instance.
 */
using iCareFone4SocialApp.Helpers;
using BugSplat;
using log4net;
using System;
using TS.Common.AntiCrackImpl;
using TS.Common.FlashBack;
using TS.Common.Helper;

namespace iCareFone4SocialApp
{
    public class FlashBackCollectHelper
    {
        private static readonly FlashBackCollect FlashBackCollect;
        static FlashBackCollectHelper()
        {
            // Created on first use of the class, reading CONST.PRODUCTNAME at that moment. A later
            // SetPRODUCTNAME does not change the name or the config file name passed in here.
            FlashBackCollect = new FlashBackCollect(CONST.PRODUCTNAME, new FlashBackLog(), CONST.PRODUCTNAME + ".exe.config", new GAManager(), BugSplatReport, WriteExceptionLog);
        }

        static void WriteExceptionLog(Exception ex)
        {
           LogHelper.Fatal("AppService.Component.DefaultBugSplat ", ex);
        }

        static void BugSplatReport(Exception ex)
        {
            // Sends a crash report for an exception that was already caught.
            CrashReporter.createReport(ex);
        }

        public static void CloseProgram()
        {
            FlashBackCollect.CloseProgram();
        }
        public static void StartProgram()
        {
            FlashBackCollect.StartProgram();
        }
    }
    class FlashBackLog : IFlashBackLog
    {

        /// <summary>
        /// Root logger, shared by name with AppBase, so these entries go to the same log output.
        /// </summary>
        ILog logger = LogManager.GetLogger("");
        public void Error(string message, Exception ex)
        {
            logger.Error(message, ex);
        }
        public void Fatal(string message, Exception ex)
        {
            logger.Fatal(message, ex);
        }
        public void Fatal(string message)
        {
            logger.Fatal(message);
        }
        public void Info(string message)
        {
            logger.Info(message);
        }
        public void Warn(string message, Exception ex)
        {
            logger.Warn(message, ex);
        }
    }

    public class GAManager : IGAManager
    {
        public void AsynSendGAReport(string ca, string a, string l)
        {
            GAHelper.ReportGAAsyn(ca, a, l);
        }
    }
}
