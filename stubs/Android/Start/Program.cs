// The start of the phone stand-in: launches the app (optionally with an alsator:// link), prints
// the screen and reads touch commands from standard input.
using System;
using System.Reflection;
using System.Threading;

namespace Android.Start
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = Phone.Launch(Assembly.Load("Alsator.ClientApps.Android"), args.Length > 0 ? args[0] : null);
            Console.WriteLine("commands: tap ID | type ID TEXT | tab TEXT | press BUTTON | row LIST N [ID] | start ACTIVITY | back | wait SECONDS | quit");
            while (true)
            {
                Thread.Sleep(1000);
                Console.Write(phone.Screen());
                Console.Write("> ");
                var command = Console.ReadLine();
                if (command == null || command.Trim() == "quit")
                {
                    break;
                }
                Console.WriteLine(command);
                try
                {
                    phone.Run(command);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("cannot: " + exception.GetBaseException().Message);
                }
            }
            Environment.Exit(0);
        }
    }
}
