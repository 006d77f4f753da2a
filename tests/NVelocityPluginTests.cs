/*
 * Exercises NVelocityPlugin directly with data graphs built by ContextCreator. xUnit builds a new
 * instance of the class for each test, so every test starts with a fresh, initialised plugin.
 */
using norrivik.templateEditor;
using norrivik.templateEditor.plugin;
using VelocityTemplateEditor;
using Xunit;

public class NVelocityPluginTests
{
    private NVelocityPlugin plugin = new NVelocityPlugin();

    public NVelocityPluginTests()
    {
        plugin.init();
    }

    [Fact]
    public void rendersValuesMembersAndArrays()
    {
        plugin.onDataChanged(ContextCreator.createFromXml(
            "<value name=\"title\">Hi</value><object name=\"user\"><value name=\"name\">Ann</value></object>" +
            "<array name=\"items\"><value>a</value><value>b</value></array>"));

        // $user.name reads a member of the object, and #foreach writes one bracketed item for each
        // array element.
        Assert.Equal("Hi Ann: [a][b]", plugin.onTemplateChanged("$title $user.name: #foreach($i in $items)[$i]#end"));
    }

    [Fact]
    public void dataChangeDropsRemovedNames()
    {
        plugin.onDataChanged(ContextCreator.createFromXml("<value name=\"title\">Hi</value>"));
        plugin.onDataChanged(ContextCreator.createFromXml("<value name=\"other\">x</value>"));

        // The unknown reference is written as typed, which shows that the second data change
        // replaced the first context rather than adding to it.
        Assert.Equal("$title", plugin.onTemplateChanged("$title"));
    }

    [Fact]
    public void unclosedForeachIsATemplateFault()
    {
        var fault = Assert.Throws<TemplateEngineException>(() => plugin.onTemplateChanged("#foreach($i in $items)[$i]"));
        Assert.Equal(TemplateEngineExceptionSource.TEMPLATE, fault.ErrorSource);
    }
}
