/*
 * Example module: each LoadModule call builds a fresh form titled with the module file path it
 * receives.
 */
using System.Windows.Forms;
using LoaderLib;

namespace HelloModule
{
    /// <summary>
    /// 示例模块：返回一个标题为模块文件路径的窗体。
    /// </summary>
    public class HelloLoader : ILoader
    {
        public Form LoadModule(string file)
        {
            Form frm = new Form();
            frm.Text = file;
            return frm;
        }
    }
}
