/*
 * Checks the command-line prompts by feeding typed answers, one per line, through
 * CommandLine.Answering. Input that runs out acts as Esc.
 */
using System;
using Gssoft.Gscad.DatabaseServices;
using Xunit;
using HostException = Gssoft.Gscad.Runtime.Exception;

namespace PL.Symeza.Tests
{
    /// <summary>
    /// The stand-in's command line reads the user's answers from the console; its end is Esc.
    /// </summary>
    public class PromptTests
    {
        [Fact]
        public void Prompts_GiveWhatTheUserAnswered()
        {
            Assert.Equal(7, CommandLine.Answering("7\n", () => AcadPrompts.GetIntegerValue("Count", 1)));
            Assert.Equal(2.5, CommandLine.Answering("2.5\n", () => AcadPrompts.GetDoubleValue("Slope", 1.0)));
            ObjectId polyline = DrawingTests.Append(new Polyline());
            DrawingTests.Append(new DBText());
            // ALL selects everything in the drawing, and only polylines come back, so the text is
            // left out.
            ObjectId[] picked = CommandLine.Answering("ALL\n", () => AcadPrompts.SelectPolylines("Select polylines"));
            Assert.Contains(polyline, picked);
            Assert.All(picked, id => Assert.IsType<Polyline>(DatabaseAccess.GetObject(id)));
        }

        [Fact]
        public void GetIntegerValue_AsksAgainUntilPositive_EnterGivesDefault_EscBreaks()
        {
            // The text, -3 and 0 are each refused, and the prompt repeats until 5, a positive
            // whole number, is typed.
            Assert.Equal(5, CommandLine.Answering("many\n-3\n0\n5\n", () => AcadPrompts.GetIntegerValue("Count", 1)));
            // An empty line takes the default, 4.
            Assert.Equal(4, CommandLine.Answering("\n", () => AcadPrompts.GetIntegerValue("Count", 4)));
            // Esc throws the host's UserBreak error instead of giving a value.
            HostException escape = Assert.Throws<HostException>(() => CommandLine.Answering("", () => AcadPrompts.GetIntegerValue("Count", 1)));
            Assert.Equal("eUserBreak", escape.Message);
        }

        [Fact]
        public void Esc_GivesZeroForDoubles_AndNoSelection()
        {
            // For doubles Esc gives 0.0, not the default 1.5. A selection ended by Esc or by an
            // empty line gives null.
            Assert.Equal(0.0, CommandLine.Answering("", () => AcadPrompts.GetDoubleValue("Slope", 1.5)));
            Assert.Null(CommandLine.Answering("", () => AcadPrompts.SelectPolylines("Select polylines")));
            Assert.Null(CommandLine.Answering("\n", () => AcadPrompts.SelectPolylines("Select polylines")));
        }
    }
}
