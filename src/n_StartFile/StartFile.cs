/*
 * Init builds the per-user start file path from the OS system root, a Resource/startfile folder,
 * OS.USER and the OS file extension.
 */
using n_OS;
namespace n_StartFile
{
    public static class StartFile
    {
        public static string SFile;
        public static void Init()
        {
            SFile = OS.SystemRoot + "Resource" + OS.PATH_S + "startfile" + OS.PATH_S + OS.USER + "." + OS.LinkboyFile;
           
        }
    }
}
