// Stands in for the product's installer (the setup program the update server offers and ElneRel
// downloads and runs), which this machine cannot run. It records that it ran: one line, the name it
// was started by and its arguments, appended to the file named by $INSTALLER_STANDIN_LOG (default
// /tmp/installer-standin.log). Copied under another program's name (MiviTec.exe, ElneRel.exe) it
// shows in the same way that a launcher started that program.
using System;
using System.IO;
using System.Reflection;

namespace SetupStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            string log = Environment.GetEnvironmentVariable("INSTALLER_STANDIN_LOG");
            if (string.IsNullOrEmpty(log))
                log = "/tmp/installer-standin.log";
            string line = Path.GetFileName(Assembly.GetEntryAssembly().Location);
            if (args.Length > 0)
                line += " " + string.Join(" ", args);
            File.AppendAllText(log, line + Environment.NewLine);
        }
    }
}
