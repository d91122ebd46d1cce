/*
 * Exercises the module manager both through the main window and directly. Window tests write
 * Modules.xml into a Modules folder under the application base directory, open FrmMain and inspect
 * its single toolbar. The test assembly doubles as a module DLL through TestLoader, and a timer
 * closes any modal message box so that clicks return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LoaderLib;
using Xunit;

namespace MainClient.Tests
{
    // 测试用模块：测试程序集本身就是模块 DLL。
    public class TestLoader : ILoader
    {
        public Form LoadModule(string file)
        {
            return new Form { Text = "Test:" + file };
        }
    }

    // ModuleManager 的模块表是静态的，所以用到它的测试都在这一个类中，不会并行执行。
    public class ModuleManagerTests
    {
        /// <summary>
        /// Writes Modules.xml before constructing FrmMain, since the toolbar checks run right after
        /// the window is shown; each call overwrites the file left by the previous test.
        /// </summary>
        static FrmMain ShowMain(string modules)
        {
            string modules_dir = AppDomain.CurrentDomain.BaseDirectory + "Modules";
            Directory.CreateDirectory(modules_dir);
            File.WriteAllText(Path.Combine(modules_dir, "Modules.xml"), "<Modules>" + modules + "</Modules>");
            FrmMain main = new FrmMain();
            main.Show();
            return main;
        }

        static ToolStrip Toolbar(FrmMain main)
        {
            // Single throws on zero or several ToolStrips, so a changed layout fails the test
            // instead of checking the wrong strip.
            return main.Controls.OfType<ToolStrip>().Single();
        }

        // 点击按钮，关掉点击时弹出的消息框，返回是否弹出过。
        static bool ClickShowsMessage(ToolStripItem btn)
        {
            bool shown = false;
            using (Timer timer = new Timer { Interval = 100 })
            {
                // PerformClick does not return while a modal box is open, so this tick runs inside
                // that modal loop, records that a box appeared and closes it; ToList copies the
                // modal forms first because closing one changes OpenForms.
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        shown = true;
                        f.Close();
                    }
                };
                timer.Start();
                btn.PerformClick();
            }
            return shown;
        }

        [Fact]
        public void Toolbar_HasOneButtonPerDistinctName()
        {
            using (FrmMain main = ShowMain(
                "<Module name='B' file='b.dll' interface_name='X'/>" +
                "<Module name='A' file='a.dll' interface_name='X'/>" +
                "<Module name='B' file='c.dll' interface_name='X'/>"))
            {
                // The second B is dropped and order follows first appearance, giving B then A.
                Assert.Equal(new[] { "B", "A" }, Toolbar(main).Items.Cast<ToolStripItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void ButtonClick_ShowsModuleFormAsMdiChild()
        {
            string file = typeof(TestLoader).Assembly.Location;
            // 重复的名称保留第一项，所以点击加载的是测试程序集而不是 missing.dll。
            using (FrmMain main = ShowMain(
                "<Module name='T' file='" + file + "' interface_name='MainClient.Tests.TestLoader'/>" +
                "<Module name='T' file='missing.dll' interface_name='X'/>" +
                "<Module name='NoClass' file='" + file + "' interface_name='MainClient.Tests.X'/>" +
                "<Module name='NotLoader' file='" + file + "' interface_name='MainClient.Tests.ModuleManagerTests'/>" +
                "<Module name='NoFile' file='missing.dll' interface_name='MainClient.Tests.TestLoader'/>"))
            {
                // 类不在模块文件中、类不是 ILoader、模块文件不存在：显示 模块加载失败。，程序不崩溃。
                foreach (ToolStripItem bad in Toolbar(main).Items.Cast<ToolStripItem>().Skip(1))
                    Assert.True(ClickShowsMessage(bad), bad.Text);
                // No failing entry may leave a child window behind.
                Assert.Empty(main.MdiChildren);

                ToolStripItem btn = Toolbar(main).Items[0];
                btn.PerformClick();
                Form child = Assert.Single(main.MdiChildren);
                Assert.Equal("Test:" + file, child.Text);

                // A second click reuses the open child rather than making another.
                btn.PerformClick();
                Assert.Same(child, Assert.Single(main.MdiChildren));

                child.Close();
                // Once the child is closed, a click builds a new form.
                btn.PerformClick();
                Assert.NotSame(child, Assert.Single(main.MdiChildren));
            }
        }

        [Fact]
        public void LoadModules_FolderAndFileRules()
        {
            List<string> names;
            // A random folder name under the temp path ensures the folder does not exist yet.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string xml = Path.Combine(dir, "Modules.xml");

            // A missing folder is created and counts as success with no module names.
            Assert.True(ModuleManager.LoadModules(dir, out names));
            Assert.True(Directory.Exists(dir));
            Assert.Empty(names);

            // Now the folder exists but holds no Modules.xml, which is reported as failure.
            Assert.False(ModuleManager.LoadModules(dir, out names));

            File.WriteAllText(xml, "<Modules><Module name='A' file='a.dll' interface_name='X'/></Modules>");
            Assert.True(ModuleManager.LoadModules(dir, out names));
            Assert.Equal(new[] { "A" }, names);

            // 缺少属性的 Module 使整个文件失败，也不留下上次加载的模块。
            File.WriteAllText(xml, "<Modules><Module name='A' file='a.dll'/></Modules>");
            Assert.False(ModuleManager.LoadModules(dir, out names));
            Assert.Null(ModuleManager.LoadModule("A"));
            Directory.Delete(dir, true);
        }
    }
}
