/*
 * Loads the template engine plugins from the plugins folder beside the executable and runs the
 * editor window over them.
 */
using System;
using System.IO;
using System.Windows.Forms;
using norrivik.plugin;
using norrivik.templateEditor.plugin;

namespace VelocityTemplateEditor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            String folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins");
            Application.Run(new MainWindow(PluginLoader.loadPlugins<TemplateEnginePlugin>(folder)));
        }
    }
}
