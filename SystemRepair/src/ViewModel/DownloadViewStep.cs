/*
 * Defines the three states of a download view: downloading, interrupted, or terminated.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using GA;
using SystemRepair.Dialogs;
using TS.Framework.Core;
using TS.Service;
using TS.Service.UtilFunc;
using TS.UI.Controls;

namespace SystemRepair.ViewModel
{
    public enum DownloadViewStep
    {
        Downloading,
        Interrupted,
        Terminated
    }
}
