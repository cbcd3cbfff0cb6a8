// What a host shell does to start the system-repair plug-in (Windows only; not built with the
// plug-in): compose its [Export]s with MEF, let IoC answer from the container, show the shell
// window and send its frame to the first page. The services are the stand-ins from stubs/.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SystemRepair;
using SystemRepair.Views;
using TS.Service;
using TS.Foundation.Data.Device;
using TS.Service.Device;
using TS.UI.Presentations;

public static class HostExample
{
    [STAThread]
    public static void Main()
    {
        var devices = new DeviceService();
        devices.AddDevice(new DeviceContext("0001", "iPhone (iPhone 8)", "iPhone10,1", DeviceMode.Normal_Mode, "15.0"));
        var context = new ApplicationContext("System Repair", devices, new FirmwareServer());

        var container = new CompositionContainer(new AssemblyCatalog(typeof(SystemRepairMainViewModel).Assembly));
        container.ComposeExportedValue(context);
        container.ComposeExportedValue<ILanguageService>(new LanguageService("en"));
        Caliburn.Micro.IoC.GetInstance = (type, key) =>
            container.GetExportedValues<object>(key ?? AttributedModelServices.GetContractName(type)).FirstOrDefault();

        var app = new Application();
        var window = new SystemRepairMainView();
        var shell = container.GetExportedValue<SystemRepairMainViewModel>();
        ViewModelBinder.Bind(shell, window, null);
        shell.Activate();
        window.Loaded += (s, e) => NavigationCommands.GoToPage.Execute(NormalStartView.Uri, window);
        app.Run(window);
        shell.Deactivate(true);
    }
}
