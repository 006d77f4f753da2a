/*
 * Checks that PluginLoader finds the NVelocity plugin in the test output folder when filtered by
 * name, and that a folder that does not exist gives an empty collection rather than an error.
 */
using System;
using norrivik.plugin;
using norrivik.templateEditor.plugin;
using Xunit;

public class PluginLoaderTests
{
    public static readonly string outputFolder = AppDomain.CurrentDomain.BaseDirectory;

    [Fact]
    public void loadsThePluginFromAFolder()
    {
        var plugins = PluginLoader.loadPlugins<TemplateEnginePlugin>(outputFolder, "NVelocityPlugin");

        Assert.Equal("NVelocity", Assert.Single(plugins).getTemplateEngineName());
    }

    [Fact]
    public void aMissingFolderGivesNoPlugins()
    {
        Assert.Empty(PluginLoader.loadPlugins<TemplateEnginePlugin>(outputFolder + "/missing"));
    }
}
