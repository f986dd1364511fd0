/*
 * Checks ConsoleCommand: registered text that starts with a slash runs its handler, the name
 * matches in any case, and the handler gets the typed words.
 */
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ConsoleCommandTests
{
    [Fact]
    public void RegisteredCommandRunsWithItsArguments()
    {
        string[] got = null;
        ConsoleCommand.RegCommand("Give", args => { got = args; return true; }, "give gold");
        // Registered as "Give" but typed as "/GIVE". The handler gets the command word as typed,
        // followed by its arguments.
        Assert.True(ConsoleCommand.CmdProc("/GIVE gold 5"));
        Assert.Equal(new[] { "GIVE", "gold", "5" }, got);
    }

    [Theory]
    [InlineData("/nosuch")]
    [InlineData("give gold")]
    [InlineData("hi /give")]
    [InlineData("/")]
    public void OtherTextIsRefused(string text)
    {
        Assert.False(ConsoleCommand.CmdProc(text));
    }
}
