/*
 * Checks LongOperationManager: how Tick moves its progress meter, how Escape leads to a yes/no
 * question that may cancel, how key messages are filtered, and how CleanAllInstances stops meters
 * left open. The meter's final position is read from the console line written when it stops.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace PL.Symeza.Tests
{
    public class LongOperationTests
    {
        /// <summary>
        /// Builds a key-down message with no window handle, to be fed straight to PreFilterMessage.
        /// </summary>
        private static Message KeyDown(Keys key) => Message.Create(IntPtr.Zero, 0x0100, (IntPtr)key, IntPtr.Zero);

        [Theory]
        [InlineData(100, 10, "60/600")]
        [InlineData(1200, 5, "2/600")]
        [InlineData(0, 0, "0/600")]
        public void Ticks_MoveTheMeterByShareOfItsSixHundredSteps(long operations, int ticks, string reached)
        {
            // The meter's 600 steps are shared among the operations. 100 operations give 6 steps a
            // tick, so 10 ticks reach 60. 1200 give one step per 2 ticks, so 5 ticks reach 2. With
            // no operations and no ticks the meter stays at 0.
            string output = CommandLine.Output(() =>
            {
                using (LongOperationManager manager = new LongOperationManager("Working"))
                {
                    manager.SetTotalOperations(operations);
                    for (int i = 0; i < ticks; i++)
                    {
                        Assert.True(manager.Tick());
                    }
                }
            });
            Assert.Contains("Working: " + reached, output);
        }

        [Fact]
        public void Escape_AsksFirst_NoGoesOn_YesStops()
        {
            using (LongOperationManager manager = new LongOperationManager("Asked", "Drawing update"))
            {
                manager.SetTotalOperations(100);
                Message escape = KeyDown(Keys.Escape);
                // The filter consumes Escape. The question comes at the next Tick, in a box titled
                // with the manager's second argument.
                Assert.True(manager.PreFilterMessage(ref escape));
                // Mono draws the question itself, so the box is known by the manager's title.
                string title = null;
                Assert.True(Dialogs.Answer(form =>
                {
                    title = form.Text;
                    form.DialogResult = DialogResult.No;
                }, manager.Tick));
                Assert.Equal("Drawing update", title);
                // Answering No goes on: Tick gives true and nothing is cancelled.
                Assert.False(manager.cancelled);
                Assert.True(manager.PreFilterMessage(ref escape));
                // A second Escape answered Yes makes Tick give false and sets cancelled.
                Assert.False(Dialogs.Answer(form => form.DialogResult = DialogResult.Yes, manager.Tick));
                Assert.True(manager.cancelled);
                // Once cancelled, Tick keeps giving false.
                Assert.False(Dialogs.Answer(form => form.DialogResult = DialogResult.Yes, manager.Tick));
            }
        }

        [Fact]
        public void OtherKeys_AreConsumedWithoutCancelling_OtherMessagesPass()
        {
            using (LongOperationManager manager = new LongOperationManager("Keys"))
            {
                Message key = KeyDown(Keys.A);
                Message keyUp = Message.Create(IntPtr.Zero, 0x0101, (IntPtr)Keys.Escape, IntPtr.Zero);
                // Other keys are consumed too but do not cancel, while a key-up passes through,
                // even for Escape.
                Assert.True(manager.PreFilterMessage(ref key));
                Assert.False(manager.PreFilterMessage(ref keyUp));
                Assert.False(manager.cancelled);
            }
        }

        [Fact]
        public void CleanAllInstances_StopsMetersStillOpen()
        {
            LongOperationManager manager = null;
            string output = CommandLine.Output(() =>
            {
                manager = new LongOperationManager("Left open");
                LongOperationManager.CleanAllInstances();
            });
            // The manager is disposed after the console is restored, so the checked text comes
            // from CleanAllInstances alone.
            manager.Dispose();
            Assert.Contains("Left open: 0/600", output);
        }
    }
}
