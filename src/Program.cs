/*
 * Runs a Windows Forms MDI shell that adds one toolbar button for each module listed in
 * Modules.xml under the application's Modules folder, and opens that module's form as an MDI child
 * when the button is clicked. ModuleManager keeps a static name-to-ModuleInfo table. LoadModules
 * refills the table, so it must run before LoadModule reads it; FrmMain_Load makes that call.
 * LoadModule loads the module file's bytes as an assembly and creates the named class as an
 * ILoader. It asks that loader for a form and caches the form in the ModuleInfo, so later clicks
 * reuse it until it is disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using LoaderLib;

namespace MainClient
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FrmMain());
        }
    }

    class ModuleManager
    {
        /// <summary>
        /// Keyed by module name and shared by both methods; for duplicate names, the first entry
        /// read is the one kept.
        /// </summary>
        private static Dictionary<string, ModuleInfo> _modules = new Dictionary<string, ModuleInfo>();
        
        public static bool LoadModules(string modules_dir,out List<string> modules_name )
        {
            // Clearing drops earlier entries together with their cached forms, so a second call
            // starts from nothing.
            _modules.Clear();
            modules_name = new List<string>();
            // A missing folder is created and counts as success with an empty name list, so no
            // buttons appear.
            if( !Directory.Exists(modules_dir) )
            {
                Directory.CreateDirectory(modules_dir);
                return true;
            }
            string modules_file = modules_dir + "\\Modules.xml";
            if (!File.Exists(modules_file))
                return false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(modules_file);

                XmlNodeList list = doc.GetElementsByTagName("Module");
                foreach (XmlNode node in list)
                {
                    // If any of the three attributes is absent, GetNamedItem gives null and
                    // reading Value throws. The catch then fails the whole file, as it does for
                    // malformed XML.
                    string name = node.Attributes.GetNamedItem("name").Value;
                    string file = node.Attributes.GetNamedItem("file").Value;
                    string interface_name = node.Attributes.GetNamedItem("interface_name").Value;

                    ModuleInfo info = new ModuleInfo(name, file, interface_name);
                    
                    // With two Module elements named "A", the second is skipped, so only one "A"
                    // button is made.
                    if( _modules.ContainsKey(name ) )
                    {
                        continue;                        
                    }
                    _modules.Add(name, info);

                    modules_name.Add(name);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static Form LoadModule( string moduleName)    
        {
            if (!_modules.ContainsKey(moduleName))
                return null;
            ModuleInfo info = _modules[moduleName];
            // Closing a form shown with Show disposes it, so a closed module gets loaded again.
            if (info.Frm_Module != null && !info.Frm_Module.IsDisposed)
                return info.Frm_Module;

            byte[] bts;
            try
            {
                // A missing file raises FileNotFoundException, which is an IOException, so the
                // method returns null.
                bts = File.ReadAllBytes(info.File);
            }
            catch (IOException)
            {
                return null;
            }
            Assembly assembly = Assembly.Load(bts);
            // Gets null if the type name is not found in the assembly, or if the type is not an
            // ILoader.
            ILoader loader = assembly.CreateInstance(info.Interface_Name) as ILoader;
            if (loader == null)
                return null;

            Form frm = loader.LoadModule(info.File);

            info.Frm_Module = frm;
            return frm;
        }
        
    }

    class ModuleInfo
    {
        private string name;
        private string file;
        private string interface_name;

        public string Name
        {
            get { return name; }
        }
        public string File
        {
            get { return file; }
            set { file = value; }
        }
        public string Interface_Name
        {
            get { return interface_name; }
            set { interface_name = value; }
        }
        /// <summary>
        /// Stays null until LoadModule succeeds for this module.
        /// </summary>
        public Form Frm_Module;

        public ModuleInfo( string name, string file , string interface_name )
        {
            this.name = name;
            this.file = file;
            this.interface_name = interface_name;
        }
    }

    public partial class FrmMain : Form
    {
        public FrmMain()
        {
            InitializeComponent();
        }
        private void FrmMain_Load(object sender, EventArgs e)
        {
            string modules_dir = AppDomain.CurrentDomain.BaseDirectory+"Modules";
            List<string> names;
            if ( !ModuleManager.LoadModules( modules_dir, out names ) )
            {
                MessageBox.Show("模块加载失败。");
                return;
            }
            foreach (string name in names)
            {
                // The button text is the lookup key that ctl_Click passes to LoadModule, so it
                // must stay equal to the module name.
                ToolStripButton btn = new ToolStripButton(name);
                btn.Click += new EventHandler(ctl_Click);

                tool_main.Items.Add(btn);
            }
        }

        void ctl_Click(object sender, EventArgs e)
        {
            string name = ((ToolStripButton)sender).Text;

            Form frm = ModuleManager.LoadModule(name);
            // LoadModule returns null for a name not in the table, a missing module file or a class
            // that is not an ILoader in it.
            if (frm == null)
            {
                MessageBox.Show("模块加载失败。");
                return;
            }
            // Attaching the form as an MDI child requires this form's IsMdiContainer setting.
            frm.MdiParent = this;
            frm.Show();
        }
    }
}
