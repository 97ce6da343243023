// Stand-in for the updater program ObrotroReceiverUpdater.exe: appends the arguments it was
// started with, as one line, to ObrotroReceiverUpdater.log in its own folder, and exits.
using System;
using System.IO;

class ObrotroReceiverUpdater
{
    static void Main(string[] args)
    {
        string folder = Path.GetDirectoryName(typeof(ObrotroReceiverUpdater).Assembly.Location);
        File.AppendAllText(Path.Combine(folder, "ObrotroReceiverUpdater.log"), string.Join(" ", args) + Environment.NewLine);
    }
}
