using System.Windows.Forms;

namespace LoaderLib
{
    /// <summary>
    /// 每个模块 DLL 实现的接口：返回模块的窗体。
    /// </summary>
    public interface ILoader
    {
        Form LoadModule(string file);
    }
}
