/*
 * Listens for UDP datagrams on port 15050 and prints each one to the console as ASCII text, after
 * showing the expected field layout. Main owns one UdpClient and blocks in Receive on each loop
 * pass.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class TCPLogger
{
    private const int portNum = 15050;

    public static int Main(String[] args)
    {
        bool done = false;

        UdpClient listener = new UdpClient(portNum);
        IPEndPoint groupEP = new IPEndPoint(IPAddress.Any, portNum);

        Console.Write("Logger waiting connection via internal UDP address: 127.0.0.1, PortNum: 15050 \n\n");

        Console.Write("Data format waiting:\n\n");

        Console.Write("CALL:ANYCALL\n");
        Console.Write("RST:599\n");
        Console.Write("NAME:ANYNAME\n");
        Console.Write("QTH:ANYLOCATION\n");
        Console.Write("NR:001 \n");
        Console.Write("INFO:KO24IS or any info etc INFO:ANT DIPOLE RIG TS590\n\n");

        while (!done)

        {
            Console.Write("Waiting data...");


            // Receive overwrites groupEP with the sender's endpoint.
            Byte[] receivedLogBytes = listener.Receive(ref groupEP);

            Console.WriteLine("accepted.\n");


            // Non-ASCII bytes decode as '?'.
            Console.WriteLine(Encoding.ASCII.GetString(receivedLogBytes, 0, receivedLogBytes.Length) + "\n");
        }

        listener.Close();
        return 0;
    }
}
