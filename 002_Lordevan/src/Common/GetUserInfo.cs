/*
 * Reports whether the current Windows user holds the built-in Administrator role; on versions
 * WinInfo reports as lacking administrators it always answers true.
 */
using System.Security.Principal;
using Lordevan.Win32;

namespace Lordevan.Common
{
	public static class GetUserInfo
    {
        public static bool IsAdmin()
        {
            if(WinInfo.WinVersionHasAdministrators())
			{
            	WindowsIdentity identity = WindowsIdentity.GetCurrent();
            	WindowsPrincipal principal = new WindowsPrincipal(identity);
            	return principal.IsInRole(WindowsBuiltInRole.Administrator);
			}
			else
			{
				return true;
			}
        }
    }
}
