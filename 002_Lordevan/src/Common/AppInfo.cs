using System;
using System.IO;
using System.Reflection;

namespace Lordevan.Common
{
    public static class AppInfo
    {
        /// <summary>
        /// The per-user data folder of the running program: ApplicationData\Company\Product of the
        /// entry assembly, each falling back to the assembly name. It holds no version, so data
        /// stays where it is across updates. The folder is not created here.
        /// </summary>
        public static string UserAppDataPath()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();
            string name = assembly.GetName().Name;
            AssemblyCompanyAttribute company = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCompanyAttribute));
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                company != null && company.Company.Length > 0 ? company.Company : name,
                product != null && product.Product.Length > 0 ? product.Product : name);
        }
    }
}
