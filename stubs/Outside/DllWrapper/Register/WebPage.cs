// Stand-in for DllWrapper.Register.WebPage of the native licence library RegisterAndLog (not
// published): which page the installer asked to open on the first start.
namespace DllWrapper.Register
{
    public enum WebPage
    {
        none,
        register,
        download
    }
}
