/*
 * Parses a task line into its line state, command and parameters, writes it back as text, and
 * compares elements by their number as well as their text.
 */
using Xunit;

public class ElementTests
{
	[Fact]
	public void ALineIsParsedAndWrittenBack()
	{
		var element = new Element(3, "o load param_dest:var:speed param_src:const:dec_num:100");

		Assert.Equal(TSKCommand.LINESTATE.ENABLE, element.lineState);
		Assert.Equal(TSKCommand.COMMAND.LOAD, element.command);
		Assert.Equal(new[] { "param_dest:var:speed", "param_src:const:dec_num:100" }, element.paramList);
		Assert.Equal("o load param_dest:var:speed param_src:const:dec_num:100", element.toString());
		// A comment keeps its commas and spaces when written back, and a bare // survives with
		// nothing after it.
		Assert.Equal("o // a comment, with spaces", new Element("o // a comment, with spaces").toString());
		Assert.Equal("o //", new Element("o //").toString());
		Assert.True(element.Equals(new Element(3, element.toString())));
		Assert.False(element.Equals(new Element(4, element.toString())));
	}
}
