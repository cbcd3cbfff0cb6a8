using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using GA;
using SystemRepair.Dialogs;
using TS.Foundation.Extensions;
using TS.Framework.Core;
using TS.Service;
using TS.Service.IContract;
using TS.Service.Models;
using TS.Service.UtilFunc;
using TS.UI.Controls;
using TS.UI.Shell;

namespace SystemRepair.ViewModel
{
    /// <summary>
    /// Downloading is the default value (0) of a new step field.
    /// </summary>
    public enum DownloadViewStep
    {
        Downloading,
        Interrupted,
        Terminated
    }
}
