/*
 * Tests the two argument parsers. Parse reads /key=value or -key items into a dictionary with
 * case-insensitive keys and rejects malformed or repeated keys. GetBool reads flags from that
 * dictionary, and CheckKnownArguments reports keys that match none of the given patterns. Create
 * also takes a value from the next item, strips quotes and accepts key:value pairs.
 */
using System;
using System.Collections.Generic;
using IxleRen.Common.Utils;
using Xunit;

namespace IxleRen.Common.Utils.Tests
{
    public class CommandLineArgumentsTests
    {
        [Fact]
        public void ParseReadsKeysCaseInsensitively()
        {
            // Only the first = splits key from value, so "C:\in=x" stays whole. A key without =
            // maps to null, and "/alias=" maps to the empty string.
            var arguments = CommandLineArguments.Parse(new[] { "/directory=C:\\in=x", "-Replace", "/alias=" });

            Assert.Equal("C:\\in=x", arguments["DIRECTORY"]);
            Assert.Null(arguments["replace"]);
            Assert.Equal(string.Empty, arguments["alias"]);
            // A key present with a null value counts as true, and a missing key counts as false.
            Assert.True(CommandLineArguments.GetBool(arguments, "replace"));
            Assert.False(CommandLineArguments.GetBool(arguments, "missing"));
        }

        /// <summary>
        /// Each case either lacks the leading / or -, or has an empty key.
        /// </summary>
        [Theory]
        [InlineData("directory=x")]
        [InlineData("/")]
        [InlineData("/=x")]
        public void ParseRejectsMalformedArguments(string argument)
        {
            Assert.Throws<ArgumentException>(() => CommandLineArguments.Parse(new[] { argument }));
        }

        [Fact]
        public void ParseRejectsDuplicateKeys()
        {
            Assert.Throws<ArgumentException>(() => CommandLineArguments.Parse(new[] { "/a=1", "/A=2" }));
        }

        [Fact]
        public void GetBoolRejectsUnknownValue()
        {
            var arguments = CommandLineArguments.Parse(new[] { "/replace=maybe", "/quiet=N" });

            // "N" reads as false, while "maybe" is neither a yes nor a no word and throws
            // ArgumentException.
            Assert.False(CommandLineArguments.GetBool(arguments, "quiet"));
            Assert.Throws<ArgumentException>(() => CommandLineArguments.GetBool(arguments, "replace"));
        }

        [Fact]
        public void CheckKnownArgumentsNamesUnknownKeys()
        {
            var arguments = CommandLineArguments.Parse(new[] { "/directory=d", "/alias=a", "/colour=red" });

            // A key that differs from a pattern only in case passes.
            CommandLineArguments.CheckKnownArguments(new Dictionary<string, string> { { "Alias", "a" } }, "^alias$");
            var error = Assert.Throws<ArgumentException>(() =>
                CommandLineArguments.CheckKnownArguments(arguments, "^directory$", "^alias$", "^system$", "^replace$"));
            // The message names each unknown key as it was given.
            Assert.Equal("Unknown parameter(s): colour", error.Message);
        }

        [Fact]
        public void CreateReadsSeparateValuesAndFlags()
        {
            // -mode takes the next item as its value with the quotes removed, and a lone /verbose
            // becomes "true". --level:3 splits key and value at the colon.
            var arguments = CommandLineArguments.Create(new[] { "-mode", "'fast'", "/verbose", "/out=\"a b\"", "--level:3" });

            Assert.Equal("fast", arguments["mode"]);
            Assert.Equal("true", arguments["verbose"]);
            Assert.Equal("a b", arguments["out"]);
            Assert.Equal("3", arguments["level"]);
            Assert.Null(arguments["other"]);
        }
    }
}
