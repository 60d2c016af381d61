/*
 * Checks how the static command-line parser turns a protocol link or a switch into its static
 * settings and a true or false result. Every test goes through Parse, which clears all settings
 * first, and then reads the properties the parse left behind. The first argument stands for the
 * executable's own name.
 */
using BrisaZa.Models;
using Xunit;

// The parser, the task folders and the reporting switch are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrisaZa.Tests
{
    public class CommandLineParserTests
    {
        private static bool Parse(params string[] args)
        {
            // Clearing every static property before parsing makes each assertion depend only on
            // the given arguments. A property the parser leaves untouched reads as null or false.
            CommandLineParser.Register = CommandLineParser.Unregister = false;
            CommandLineParser.IsSilentMode = CommandLineParser.IsStateDataEnabled = CommandLineParser.IsVerboseMode = false;
            CommandLineParser.LaunchPoint = CommandLineParser.SessionId = CommandLineParser.Source = CommandLineParser.Context = null;
            return CommandLineParser.ParseCommandLine(args);
        }

        [Fact]
        public void ProtocolLinkSetsItsParameters()
        {
            // Mixed-case parameter names and the value TRUE are accepted, and the session id keeps
            // its case. The trailing slash on the context is dropped, so Scan/ reads back as Scan.
            Assert.True(Parse("BrisaZa.exe", "BrisaZa://?LaunchPoint=12&SessionId=AbC&SilentMode=TRUE&VerboseMode=true&EnableStateData=true&Source=Host&Context=Scan/"));
            Assert.Equal("12", CommandLineParser.LaunchPoint);
            Assert.Equal("AbC", CommandLineParser.SessionId);
            Assert.True(CommandLineParser.IsSilentMode && CommandLineParser.IsVerboseMode && CommandLineParser.IsStateDataEnabled);
            Assert.Equal("Host", CommandLineParser.Source);
            Assert.Equal("Scan", CommandLineParser.Context);
        }

        [Fact]
        public void ProtocolLinkWithoutQuery()
        {
            Assert.True(Parse("BrisaZa.exe", "brisaza://"));
            Assert.True(Parse("BrisaZa.exe", "brisaza://?"));
            // A bare link or an empty query passes, but text after the scheme with no query is
            // rejected.
            Assert.False(Parse("BrisaZa.exe", "brisaza://scan"));
        }

        [Fact]
        public void LaunchPointMustBeANumber()
        {
            Assert.False(Parse("BrisaZa.exe", "brisaza://?launchpoint=abc"));
            Assert.Null(CommandLineParser.LaunchPoint);
            // A query with a session id and no launch point is also rejected.
            Assert.False(Parse("BrisaZa.exe", "brisaza://?sessionid=1"));
        }

        [Fact]
        public void StateDataNeedsSessionSourceAndContext()
        {
            // With state data on, a source but no context fails; with it off, a session id alone
            // is enough.
            Assert.False(Parse("BrisaZa.exe", "brisaza://?launchpoint=1&enablestatedata=true&sessionid=s&source=h"));
            Assert.True(Parse("BrisaZa.exe", "brisaza://?launchpoint=1&enablestatedata=false&sessionid=s"));
        }

        [Fact]
        public void RegisterAndUnregisterSwitches()
        {
            Assert.True(Parse("BrisaZa.exe", "/Register"));
            Assert.True(CommandLineParser.Register);
            Assert.True(Parse("BrisaZa.exe", "/Unregister"));
            // Register reads false here because Parse cleared it, not because /Unregister reset
            // it.
            Assert.True(CommandLineParser.Unregister && !CommandLineParser.Register);
        }

        [Fact]
        public void OtherSwitchesStartWithTheLaunchPointOfTheProcess()
        {
            // /p is read from the process's own command line, which has none here.
            Assert.True(Parse("BrisaZa.exe", "/p", "7"));
            Assert.Equal("0", CommandLineParser.LaunchPoint);
        }

        [Fact]
        public void PlainStartAndBadArguments()
        {
            Assert.True(Parse("BrisaZa.exe"));
            Assert.Equal("0", CommandLineParser.LaunchPoint);
            Assert.False(Parse("Other.exe"));
            Assert.False(Parse("BrisaZa.exe", ""));
        }
    }
}
