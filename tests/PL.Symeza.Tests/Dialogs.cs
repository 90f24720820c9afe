using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The stand-in's drawing and the console are shared, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PL.Symeza.Tests
{
    /// <summary>
    /// Answers the modal dialogs that a call opens: a Windows Forms timer, started before the
    /// call, runs inside the dialog's loop and hands each open form to answer.
    /// </summary>
    internal static class Dialogs
    {
        public static T Answer<T>(Action<Form> answer, Func<T> call)
        {
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().ToList().ForEach(answer);
                timer.Start();
                return call();
            }
        }
    }
}
