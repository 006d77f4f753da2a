/*
 * Drives MainWindow through its named controls. Setting Text on a box runs its TextChanged handler
 * at once. The tests check that the preview follows edits, that faults reach the status line with
 * their source prefix, and that a window with no plugins stays blank.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using norrivik.plugin;
using norrivik.templateEditor.plugin;
using VelocityTemplateEditor;
using Xunit;

public class MainWindowTests
{
    /// <summary>
    /// Searches child controls recursively and takes the first match; a name that is not found
    /// throws IndexOutOfRangeException.
    /// </summary>
    private static Control find(Form window, string name) => window.Controls.Find(name, true)[0];

    [Fact]
    public void previewFollowsTemplateAndData()
    {
        using (var window = new MainWindow(PluginLoader.loadPlugins<TemplateEnginePlugin>(PluginLoaderTests.outputFolder, "NVelocityPlugin")))
        {
            Assert.Equal("NVelocity", ((ComboBox)find(window, "engineList")).Text);

            find(window, "templateBox").Text = "Hello $name";
            // The data arrives after the template, yet the preview fills, because a data change
            // also re-renders the template.
            find(window, "dataBox").Text = "<value name=\"name\">World</value>";
            Assert.Equal("Hello World", find(window, "previewBox").Text);

            // An unclosed #foreach is a parse fault, and the preview still shows the last good
            // output.
            find(window, "templateBox").Text = "#foreach($i in $name)";
            Assert.StartsWith("TEMPLATE: ", find(window, "statusLine").Text);
            Assert.Equal("Hello World", find(window, "previewBox").Text);

            find(window, "dataBox").Text = "<value name=";
            Assert.StartsWith("DATA: ", find(window, "statusLine").Text);
        }
    }

    [Fact]
    public void withoutPluginsTypingShowsNothing()
    {
        using (var window = new MainWindow(new List<TemplateEnginePlugin>()))
        {
            find(window, "dataBox").Text = "<value name=";
            find(window, "templateBox").Text = "Hello";
            // Joining the three texts asserts that all of them stayed empty.
            Assert.Equal("", find(window, "previewBox").Text + find(window, "statusLine").Text + find(window, "engineList").Text);
        }
    }
}
