// Stand-in for DllWrapper.Register.CheckRegisterValidEventHandler of the native licence library
// RegisterAndLog (not published): the result callback of its validity check.
namespace DllWrapper.Register
{
    public delegate void CheckRegisterValidEventHandler(object sender, RegisterResult state);
}
