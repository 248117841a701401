/*
 * Hooks the current AppDomain's assembly-resolve event so that four named dependencies, once
 * normal probing fails, are loaded from the dll subfolder of the application base directory;
 * creating an instance installs the hook.
 */
using System;
using System.Reflection;

namespace midaVo
{
    public class LoadDLL
    {
        /// <summary>
        /// 实例化一个类
        /// </summary>
       public LoadDLL()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// 从dll目录加载依赖的程序集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The simple name is the text before the first comma of the full display name; any
            // name outside the four returns null, leaving resolution to fail as it would without
            // the handler.
            string strAsName = args.Name.Substring(0, args.Name.IndexOf(","));
            if (strAsName == "DataModule" || strAsName == "SuperSocket.ClientEngine.Common" 
                || strAsName == "SuperSocket.ClientEngine.Core" || strAsName == "WPFVisifire.Charts")
            {
                strAsName = strAsName + ".dll";
                return Assembly.LoadFrom(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dll\\" + strAsName));

            }
            return null;
        }
    }
}
