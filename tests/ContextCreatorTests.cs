/*
 * Checks that ContextCreator turns element-based XML into a keyed data graph. Value, object and
 * array elements give the matching DataType, and named children become keys in document order.
 * Comments yield neither keys nor array items, and malformed input surfaces as an XmlException.
 */
using System.Linq;
using System.Xml;
using norrivik.templateEditor.data;
using VelocityTemplateEditor;
using Xunit;

public class ContextCreatorTests
{
    [Fact]
    public void createFromXmlBuildsTheDataGraph()
    {
        var data = ContextCreator.createFromXml(
            "<value name=\"title\">Hi</value><!-- user -->" +
            "<object name=\"user\">Ann's<value name=\"name\">Ann</value></object><!-- items -->" +
            "<array name=\"items\"><value>a</value><!-- b --><value>b</value><object><value name=\"n\">1</value></object></array>");

        // The comments between the top-level elements add no keys, and the key order follows the
        // document.
        Assert.Equal(new[] { "title", "user", "items" }, data.Keys);
        Assert.Equal(DataType.VALUE, data["title"].Type);
        Assert.Equal("Hi", data["title"].DataValue);
        Assert.Equal(DataType.OBJECT, data["user"].Type);
        Assert.Equal("Ann", data["user"].DataObject["name"].DataValue);
        var items = data["items"].DataArray.ToList();
        Assert.Equal(DataType.ARRAY, data["items"].Type);
        // The comment inside the array yields no element, which is why the object is found at
        // index 2.
        Assert.Equal(new[] { "a", "b" }, items.Take(2).Select(item => item.DataValue));
        Assert.Equal("1", items[2].DataObject["n"].DataValue);
    }

    [Fact]
    public void createFromXmlRejectsMalformedXml()
    {
        Assert.Throws<XmlException>(() => ContextCreator.createFromXml("<value name=\"a\">x</val"));
    }
}
