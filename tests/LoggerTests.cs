/*
 * Runs TCPLogger.exe under mono and sends two records over UDP to local port 15050, then checks
 * that each one appears in the program's output after an "accepted." line and a blank line. Output
 * lines arrive on a reader thread and go into a StringBuilder that is shared under a lock and
 * polled by WaitFor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class LoggerTests
{
    [Fact]
    public void PrintsEachRecordReceivedOnUdp()
    {
        StringBuilder output = new StringBuilder();
        string logger = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TCPLogger.exe");
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + logger + "\"");
        start.UseShellExecute = false;
        start.RedirectStandardOutput = true;
        Process process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
        try
        {
            // The banner ends with the INFO line, printed once the port is bound.
            WaitFor(output, "INFO:");
            using (UdpClient udp = new UdpClient())
                foreach (string record in new[] { "CALL:DL1ABC", "QTH:BERLIN" })
                    udp.Send(Encoding.ASCII.GetBytes(record), record.Length, "127.0.0.1", 15050);
            WaitFor(output, "accepted.\n\nCALL:DL1ABC\n");
            WaitFor(output, "accepted.\n\nQTH:BERLIN\n");
        }
        finally
        {
            // Killing the process in the finally block ends it even when a wait or an assertion
            // fails.
            process.Kill();
        }
    }

    static void WaitFor(StringBuilder output, string text)
    {
        // Polls up to 200 times at 50 ms, about ten seconds, before Assert.Contains fails.
        for (int i = 0; i < 200 && !Text(output).Contains(text); i++)
            Thread.Sleep(50);
        Assert.Contains(text, Text(output));
    }

    static string Text(StringBuilder output)
    {
        lock (output)
            return output.ToString();
    }
}
