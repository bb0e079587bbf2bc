/*
 * Entry point of the examples. Each Register method adds named actions to the shared Commands
 * table, then the first argument picks one action, which receives the remaining arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Examples
{
    public static partial class Program
    {
        static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();

        public static int Main(string[] args)
        {
            RegisterCommonExamples();
            RegisterValriNoExamples();
            RegisterMediaExamples();
            RegisterDownloaderExamples();
            RegisterAnalyticsExamples();
            RegisterDataCollectionExamples();
            RegisterUploadExamples();
            RegisterPaymentExamples();
            RegisterPackExamples();
            // With no arguments or an unknown name, every registered name is printed and 1 is
            // returned. A name registered twice keeps only the later action, since the indexer
            // overwrites it.
            if (args.Length == 0 || !Commands.ContainsKey(args[0]))
            {
                Console.WriteLine("commands: " + string.Join(", ", Commands.Keys));
                return 1;
            }

            // Exceptions thrown by a command are not caught here.
            Commands[args[0]](args.Skip(1).ToArray());
            return 0;
        }
    }
}
