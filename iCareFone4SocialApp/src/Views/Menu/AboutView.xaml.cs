using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using TS.ControlLib.Controls;
using TS.Common.Helper;
using TSCommon;

namespace iCareFone4SocialApp.Views.Menu
{
    /// <summary>
    /// AboutView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutView : ViewsBase
    {
        public AboutView()
        {
            InitializeComponent();
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            titleText.BBCode = string.Format(CONST.PRODUCTNAME);
            string a = string.Format(Helpers.AppViewHelper.GetAppResourceStr("label_version"));
            // The date shown is the last write time of this assembly's file, not a build stamp
            // embedded in the assembly.
            DateTime dt = File.GetLastWriteTime(GetType().Assembly.Location);
            string b = dt.ToShortDateString();
            Version version = AppBase.GetVersion();
            string c = string.Format(Helpers.AppViewHelper.GetAppResourceStr("label_date"));
            versionText.BBCode = $"{a}{Helpers.AppViewHelper.GetSpaceString()}{string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build)}        {c}{Helpers.AppViewHelper.GetSpaceString()}{b}";

            // The company name placeholder is filled with a fixed name in the FenreNix build and
            // with CONST.COMPANYNAME otherwise.
            introduceText.BBCode =  string.Format(Helpers.AppViewHelper.GetAppResourceStr("about_company_description"), CONST.IsFenreNixTransferApp ? "velnono" : CONST.COMPANYNAME);

            // The same spacer used in the version line sits before the address.
            siteLink.Content = Helpers.AppViewHelper.GetSpaceString() + CommonHelperRef.Instance().GetHomeAddressForAboutShow();


            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            System.Reflection.AssemblyCopyrightAttribute myAttribute = (System.Reflection.AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(myAssembly, typeof(AssemblyCopyrightAttribute));
            if (myAttribute != null)
            {
                About_copyright.BBCode = myAttribute.Copyright;
            }
        }

        private void TSTimeButton_Click(object sender, RoutedEventArgs e)
        {
            Helpers.CBSHelper.JumpLink(ProductLinkType.Home);
        }
    }
}
