using System;
using System.IO;

namespace PL.Symeza.Tests
{
    /// <summary>
    /// The stand-in's command line is the console: answers are read from it, and prompts,
    /// messages and the progress meter are written to it.
    /// </summary>
    internal static class CommandLine
    {
        public static string Output(Action action, string answers = "")
        {
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetIn(new StringReader(answers));
            Console.SetOut(written);
            try
            {
                action();
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return written.ToString();
        }

        public static T Answering<T>(string answers, Func<T> prompt)
        {
            T result = default(T);
            Output(() => result = prompt(), answers);
            return result;
        }
    }
}
