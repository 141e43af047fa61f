using System;
using System.IO;

/// <summary>
/// Stand-in for PrilaTia.exe, the PrismaERP application that the installer starts. It is another
/// program, not in this repo: this one only appends to PrilaTia.log, in its working directory,
/// that it was started and in which folder, then exits.
/// </summary>
internal static class PrilaTia
{
    static void Main()
    {
        File.AppendAllText("PrilaTia.log", "started in " + Environment.CurrentDirectory + "\n");
    }
}
