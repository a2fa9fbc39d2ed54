/*
 * Starts the client on an STA thread and runs EmailClientForm until that window closes.
 */
using System;
using System.Windows.Forms;

namespace RemotingClient
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new EmailClientForm());
        }
    }
}
